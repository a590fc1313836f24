/*
 * Moves categories between the Categories table and Category objects or list DataSets. Each method
 * builds SQL text with SqlParameterEncoder, opens a Recordset on the connection from
 * ConnectionSingleton, and closes and disposes it in a finally block. Categories form a tree
 * through ParentId: a child takes its parent's type, and descendants' paths are rebuilt as the
 * parent path plus CATEGORY_SEPARATOR plus the child's name. Update, Copy, Delete and the in-use
 * check walk that tree recursively. Transfer categories are linked to an account through
 * TransferAccountId and have their own methods; most lists and name lookups leave them out.
 */
using System;
using System.Text;
using InTheHand.AdoceNet;
using System.Data;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Database;

namespace LORVORIX.MPE.DataMapper
{
	/// <summary>
	/// Descripción breve de CategoryMapper.
	/// </summary>
	public class CategoryMapper
	{
        /// <summary>
        /// Counts the categories that are not of the Transfer type, leaving out rows whose Id is 0
        /// or below. The count is taken from the Recordset's Count after a read-only query, so only
        /// the Id column is selected.
        /// </summary>
        public static int Count()
        {
            StringBuilder sql;
            Recordset r = new Recordset();

            sql = new StringBuilder();
            sql.Append("Select Id From Categories ");
            sql.Append("Where Id > 0 ");
            sql.Append("And TypeId <> ");
            sql.Append(SqlParameterEncoder.Encode((int)CategoryType.Transfer));

            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                return r.Count;
            }
            finally
            {
                // Errors from Close and from Dispose are each swallowed. A cleanup failure
                // therefore cannot replace the value being returned or an exception already in
                // flight. The same pattern closes every recordset in this class.
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }   
        }

        /// <summary>
        /// Returns the non-transfer categories with Id, ParentId, Name and TypeId in a one-table
        /// DataSet, ordered by Path, so a parent sorts before children whose paths extend its own.
        /// </summary>
        public static DataSet LoadViewList()
        {
            Recordset r;
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Id, ParentId, Name, TypeId From Categories ");
            sql.Append("Where Id > 0 ");
            sql.Append("And TypeId <> ");
            sql.Append(SqlParameterEncoder.Encode((int)CategoryType.Transfer));
            sql.Append(" Order By Path");

            r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                 // The adapter reads the columns by position, so the select list above must stay
                 // in the order Id, ParentId, Name, TypeId.
                 return new CategoryViewListRecordsetAdapter().Fill(r); 
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }   
        }

        /// <summary>
        /// Passing -1 as the profile id makes the adapter keep every transfer category, because it
        /// accepts any row when profileId is -1.
        /// </summary>
        public static DataSet LoadSelectorList(bool excludeTransfers)
        {
            return LoadSelectorList(-1, -1, excludeTransfers);
        }

        /// <summary>
        /// Builds the list for category pickers. It first loads all non-transfer categories,
        /// ordered by TypeId and then Path. Unless excludeTransfers is true, it then appends the
        /// transfer categories to the same table, so transfers always follow the others.
        /// </summary>
        public static DataSet LoadSelectorList(int profileId, int currentCategoryId, bool excludeTransfers)
        {
            Recordset r;
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Id, Path, TypeId, TransferAccountId ");
            sql.Append("From Categories ");
            sql.Append("Where Id > 0 ");
            sql.Append("And TypeId <> ");
            sql.Append(SqlParameterEncoder.Encode((int)CategoryType.Transfer));
            sql.Append(" Order By TypeId, Path");

            r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            DataSet ds;

            try
            {
                // The DataSet is kept outside the try so the transfer rows can be added to its
                // first table after this recordset is closed.
                ds = new CategorySelectorRecordsetAdapter().Fill(r); 
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }

            // Example: profileId 2 and currentCategoryId 15 keep the transfer categories of
            // accounts in profile 2. They also keep category 15, even if its account belongs to
            // another profile.
            if (!excludeTransfers)
            {
                sql = new StringBuilder();
                sql.Append("Select Categories.Id, Categories.Path, ");
                sql.Append("Categories.TypeId, Categories.TransferAccountId, ");
                // Accounts.ProfileId is the fifth column, which the adapter's filter reads at
                // position 4. The first four columns must match the order of the earlier query.
                sql.Append("Accounts.ProfileId ");
                sql.Append("From Accounts INNER JOIN Categories ON Accounts.Id = Categories.TransferAccountId ");
                sql.Append("Where Categories.TypeId = ");
                sql.Append((int)CategoryType.Transfer);
                sql.Append(" Order By Categories.Path");

                r = new Recordset();
                r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

                try
                {
                    new CategorySelectorRecordsetAdapter().Fill(r, ds, profileId, currentCategoryId);
                }
                finally
                {
                    try
                    {
                        r.Close();
                    }
                    catch
                    {}

                    try
                    {
                        r.Dispose();
                    }
                    catch
                    {}
                }
            }

            return ds;
        }

        /// <summary>
        /// Looks up a transfer category by name among those whose account belongs to the given
        /// profile. It returns null when none matches and fills from the first row when several do.
        /// </summary>
        public static Category FindTransferCategory(int profileId, string name)
        {
            Recordset r;
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Categories.Id, Categories.ParentId, Categories.Name, Categories.TypeId, Categories.Path, Categories.TransferAccountId ");
            sql.Append("From Categories Inner Join Accounts On Accounts.Id = Categories.TransferAccountId ");
            sql.Append("Where Accounts.ProfileId = ");
            sql.Append(SqlParameterEncoder.Encode(profileId));
            sql.Append(" And Categories.Name = ");
            sql.Append(SqlParameterEncoder.Encode(name));
            sql.Append(" And Categories.TypeId = ");
            sql.Append(SqlParameterEncoder.Encode((int)CategoryType.Transfer));

            r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                // BOF and EOF both being true means the query returned no rows.
                if (r.BOF && r.EOF)
                {
                    return null;
                }
                else
                {
                    Category category = new Category();
                    FillCategory(r, category); 
                    return category;
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Finds a non-transfer category with an Id above 0 by exact name, returning null rather
        /// than throwing when there is none. If names repeat, the first row returned wins.
        /// </summary>
        public static Category Find(string name)
        {
            Recordset r;
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Id, ParentId, Name, TypeId, Path, TransferAccountId From Categories ");
            sql.Append("Where Id > 0 ");
            sql.Append("And Name = ");
            sql.Append(SqlParameterEncoder.Encode(name));
            sql.Append(" And TypeId <> ");
            sql.Append(SqlParameterEncoder.Encode((int)CategoryType.Transfer));

            r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                if (r.BOF && r.EOF)
                {
                    return null;
                }
                else
                {
                    Category category = new Category();
                    FillCategory(r, category); 
                    return category;
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Loads the category tied to an account through TransferAccountId, without filtering on
        /// TypeId. Unlike the Find methods, it throws CategoryNotFoundException when no row
        /// matches.
        /// </summary>
        public static Category LoadTransferCategory(int accountId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Id, ParentId, Name, TypeId, Path, TransferAccountId ");
            sql.Append("From Categories Where TransferAccountId = ");
            sql.Append(SqlParameterEncoder.Encode(accountId));

            Recordset r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                if (r.BOF && r.EOF)
                {
                    throw new CategoryNotFoundException();
                }
                else
                {
                    Category category = new Category();
                    FillCategory(r, category); 
                    return category;
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Loads one category of any type by Id, and throws CategoryNotFoundException when the Id
        /// is unknown.
        /// </summary>
        public static Category Load(int id)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Id, ParentId, Name, TypeId, Path, TransferAccountId ");
            sql.Append("From Categories Where Id = ");
            sql.Append(SqlParameterEncoder.Encode(id));

            Recordset r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                if (r.BOF && r.EOF)
                {
                    throw new CategoryNotFoundException();
                }
                else
                {
                    Category category = new Category();
                    FillCategory(r, category); 
                    return category;
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Adds a category as a new row. The name must contain something other than whitespace. A
        /// ParentId of -1 keeps the caller's type, while any other parent imposes its own type. The
        /// Id is replaced with a key generated for the Categories table, and Path is stored exactly
        /// as the caller set it.
        /// </summary>
        public static void Insert(Category category)
        {
            if ((category.Name == null) || (category.Name.Trim().Length == 0))
            {
                throw new InvalidNameException();
            }

            if (category.ParentId != -1)
            {
                // Throws CategoryNotFoundException when the parent Id does not exist, before any
                // key is generated.
                category.Type = LoadParentType(category.ParentId);
            }
            
            // The new Id is written back into the caller's object, which Copy and CopyChilds rely
            // on to attach children to the new row.
            category.Id = KeyGenerator.Generate("Categories");

            Recordset r = new Recordset();
            // Opening the table directly with an optimistic lock allows AddNew and Update on the
            // recordset.
            r.Open("Categories", ConnectionSingleton.Get(), LockType.Optimistic, CommandType.TableDirect);
            try
            {
                r.AddNew();
                r.Fields["Id"].Value = category.Id;
                r.Fields["ParentId"].Value = category.ParentId;
                r.Fields["Name"].Value = category.Name;
                r.Fields["TypeId"].Value = (int)category.Type;
                r.Fields["Path"].Value = category.Path;

                // Only transfer categories keep an account link; every other type stores -1. A
                // TransferAccountId set on a non-transfer category is therefore not saved.
                if (category.Type == CategoryType.Transfer)
                {
                    r.Fields["TransferAccountId"].Value = category.TransferAccountId;
                }
                else
                {
                    r.Fields["TransferAccountId"].Value = -1;
                }
                
                r.Update();
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Duplicates a category and its whole subtree. The object is inserted as a new row with a
        /// new Id, then each descendant of the original Id is copied under it, with paths rebuilt
        /// from the copy's Path.
        /// </summary>
        public static void Copy(Category category)
        {
            int originalId = category.Id;

            // The Id is reset because Insert overwrites it; the original Id is kept in a local so
            // the children to copy can still be found.
            category.Id = -1;

            if (category.ParentId != -1)
            {
                category.Type = LoadParentType(category.ParentId);
            }

            Insert(category);

            // The new Id is passed as exceptId for the case where the copy is placed under the
            // original. The copy then appears among the original's children and would otherwise be
            // copied again, recursing without end.
            CopyChilds(originalId, category.Id, category.Path, category.Id, category.Type);
        }

        /// <summary>
        /// Saves the name, type, path and transfer account of an existing category, then rewrites
        /// the type and path of all its descendants. ParentId is written, and the type re-read from
        /// the new parent, only when updateParent is true.
        /// </summary>
        public static void Update(Category category, bool updateParent)
        {
            if ((category.Name == null) || (category.Name.Trim().Length == 0))
            {
                throw new InvalidNameException();
            }

            if (updateParent)
            {
                // Rejects a move under the category itself or under one of its descendants, which
                // would make the tree a cycle. IsSubCategory receives the category as the root to
                // search and the new parent as the id to look for.
                if (IsSubCategory(category.Id, category.ParentId))
                {
                    throw new SubCategoryException();
                }

                if (category.ParentId != -1)
                {
                    category.Type = LoadParentType(category.ParentId);
                }
            }

            StringBuilder sql = new StringBuilder();
            sql.Append("Select ParentId, Name, TypeId, Path, TransferAccountId ");
            sql.Append("From Categories Where Id = ");
            sql.Append(SqlParameterEncoder.Encode(category.Id));

            Recordset r = new Recordset();
            // The optimistic lock makes the selected row writable through Fields and Update.
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
            try
            {
                if (r.BOF && r.EOF)
                {
                    throw new CategoryNotFoundException();
                }

                if (updateParent)
                {
                    r.Fields["ParentId"].Value = category.ParentId;
                }

                r.Fields["Name"].Value = category.Name;
                r.Fields["TypeId"].Value = (int)category.Type;
                r.Fields["Path"].Value = category.Path;

                if (category.Type == CategoryType.Transfer)
                {
                    r.Fields["TransferAccountId"].Value = category.TransferAccountId;
                }
                else
                {
                    r.Fields["TransferAccountId"].Value = -1;
                }

                r.Update();
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }

            // Runs after the row is saved and closed. Every descendant gets this category's type
            // and a path rebuilt from category.Path.
            UpdateChilds(category.Id, category.Type, category.Path);
        }

        /// <summary>
        /// Deletes the category linked to an account and does nothing when there is none. Only the
        /// first matching row is checked. CategoryInUseException is thrown if that category or one
        /// of its subcategories is used by a transaction.
        /// </summary>
        public static void DeleteTransferCategory(int accountId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Id From Categories Where TransferAccountId = ");
            sql.Append(SqlParameterEncoder.Encode(accountId));

            Recordset r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
            try
            {
                if ((!r.BOF || !r.EOF))
                {
                    if (IsInUse((int)r.Fields["Id"].Value))
                    {
                        throw new CategoryInUseException();
                    }
                    else
                    {
                        r.Delete();
                    }
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Deletes a category and all its descendants; an unknown Id is ignored.
        /// CategoryInUseException is thrown before anything is deleted when the category or any
        /// descendant is referenced by a transaction.
        /// </summary>
        public static void Delete(int id)
        {
            if (IsInUse(id))
            {
                throw new CategoryInUseException();
            }

            StringBuilder sql = new StringBuilder();
            sql.Append("Select Id From Categories Where Id = ");
            sql.Append(SqlParameterEncoder.Encode(id));

            Recordset r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
            try
            {
                if ((!r.BOF || !r.EOF))
                {
                    // Children are removed before the row itself, depth first.
                    DeleteChilds(id);
                    r.Delete();
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// A category counts as in use when a transaction references it, or, recursively, when any
        /// of its subcategories is in use. Example: A has child B and a transaction uses B. A has
        /// no transactions of its own, so its children are checked and IsInUse(B) returns true.
        /// </summary>
        private static bool IsInUse(int id)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Id From Transactions Where CategoryId = ");
            sql.Append(SqlParameterEncoder.Encode(id));

            Recordset r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                if ((r.BOF && r.EOF))
                {
                    // Also in use when one of its sub-categories is
                    Recordset c = new Recordset();
                    c.Open("Select Id From Categories Where ParentId = " + SqlParameterEncoder.Encode(id), ConnectionSingleton.Get(), LockType.ReadOnly);
                    try
                    {
                        // Stops at the first subcategory found in use; an empty child list gives
                        // false.
                        for (; !c.EOF; c.MoveNext())
                        {
                            if (IsInUse((int)c.Fields["Id"].Value))
                            {
                                return true;
                            }
                        }
                    }
                    finally
                    {
                        c.Close();
                        c.Dispose();
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Walks the subtree below parentId depth first, setting each descendant's TypeId to type.
        /// Each Path becomes the parent's path plus CATEGORY_SEPARATOR plus the row's own Name. For
        /// root path "Home" and child "Rent", the child gets "Home", the separator and "Rent", and
        /// its own children build on that.
        /// </summary>
        private static void UpdateChilds(int parentId, CategoryType type, string rootPath)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Id, Name, TypeId, Path From Categories Where ParentId = ");
            sql.Append(SqlParameterEncoder.Encode(parentId));

            Recordset r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
            try
            {
                while (!r.EOF)
                {
                    string parentPath = rootPath + Category.CATEGORY_SEPARATOR + ((string)r.Fields["Name"].Value);
                    // Grandchildren's paths are built from the computed parentPath, not the stored
                    // one, so the recursion can run before this row is saved.
                    UpdateChilds((int)r.Fields["Id"].Value, type, parentPath);

                    r.Fields["TypeId"].Value = (int)type;
                    r.Fields["Path"].Value = parentPath;

                    r.Update();
                    r.MoveNext();
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Deletes every descendant of parentId depth first, handling a child's own children before
        /// the child row. A child referenced by a transaction stops the walk with
        /// CategoryInUseException.
        /// </summary>
        private static void DeleteChilds(int parentId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Id From Categories Where ParentId = ");
            sql.Append(SqlParameterEncoder.Encode(parentId));

            Recordset r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
            try
            {
                while (!r.EOF)
                {
                    int id = (int)r.Fields["Id"].Value;
                    DeleteChilds(id);

                    if (IsInUse(id))
                    {
                        throw new CategoryInUseException();
                    }
                    else
                    {
                        r.Delete();
                        // The cursor is moved after the delete to reach the next child row.
                        r.MoveNext();
                    }
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Returns true when thisId equals parentId or is found anywhere below parentId in the
        /// tree. Example: with 1 over 2 over 3, IsSubCategory(1, 3) reads child 2 of 1, which is
        /// not 3, then recurses into 2 and finds 3.
        /// </summary>
        private static bool IsSubCategory(int parentId, int thisId)
        {
            bool isSubCategory = false;

            StringBuilder sql = new StringBuilder();

            if (parentId == thisId)
            {
                isSubCategory = true;
            }
            else
            {
                sql.Append("Select Id From Categories Where ParentId = ");
                sql.Append(SqlParameterEncoder.Encode(parentId));
                        
                Recordset r = new Recordset();
                r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

                try
                {
                    // The loop ends as soon as a match is found, so the remaining children are not
                    // searched.
                    while (!r.EOF && !isSubCategory)
                    {
                        int id = (int)r.Fields["Id"].Value;

                        if (id == thisId)
                        {
                            isSubCategory = true;
                        }
                        else
                        {
                            isSubCategory = IsSubCategory(id, thisId);
                        }

                        r.MoveNext();
                    }
                }
                finally
                {
                    try
                    {
                        r.Close();
                    }
                    catch
                    {}

                    try
                    {
                        r.Dispose();
                    }
                    catch
                    {}
                }            
            }

            return isSubCategory;
        }

        /// <summary>
        /// Copies every child of originalParentId except exceptId under newParentId, then copies
        /// that child's own children under the new row. Each copy gets the given type and a path of
        /// rootPath plus separator plus name. TransferAccountId is carried over, but Insert keeps
        /// it only for the transfer type.
        /// </summary>
        private static void CopyChilds(int originalParentId, int newParentId, string rootPath, int exceptId, CategoryType type)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Id, Name, TransferAccountId ");
            sql.Append("From Categories Where ParentId = ");
            sql.Append(SqlParameterEncoder.Encode(originalParentId));

            Recordset r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
            try
            {
                while (!r.EOF)
                {
                    // Skips the freshly made copy when it sits among the original's children.
                    if ((int)r.Fields["Id"].Value != exceptId)
                    {
                        Category category = new Category();
                        category.ParentId = newParentId;
                        category.Type = type;
                        category.Name = (string)r.Fields["Name"].Value;
                        category.Path = rootPath + Category.CATEGORY_SEPARATOR + category.Name;
                        category.TransferAccountId = (int)r.Fields["TransferAccountId"].Value;

                        // Insert gives the category its new Id, which becomes the parent for the
                        // next level. Insert also re-reads the type from newParentId.
                        Insert(category);

                        CopyChilds((int)r.Fields["Id"].Value, category.Id, category.Path, exceptId, type);
                    }

                    r.MoveNext();
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Reads the TypeId of the given category and casts it to CategoryType. It throws
        /// CategoryNotFoundException when the row is missing.
        /// </summary>
        private static CategoryType LoadParentType(int parentId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Select TypeId From Categories Where Id = ");
            sql.Append(SqlParameterEncoder.Encode(parentId));

            Recordset r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                if (r.BOF && r.EOF)
                {
                    throw new CategoryNotFoundException();
                }
                else
                {
                    return (CategoryType)r.Fields["TypeId"].Value;   
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Copies the current row into category by column name, so the recordset must include all
        /// six columns. It reads one row and does not move the cursor.
        /// </summary>
        private static void FillCategory(Recordset r, Category category)
        {
            category.Id = (int)r.Fields["Id"].Value;
            category.ParentId = (int)r.Fields["ParentId"].Value;
            category.Name = (string)r.Fields["Name"].Value;
            category.Type = (CategoryType)r.Fields["TypeId"].Value;
            category.Path = (string)r.Fields["Path"].Value;
            category.TransferAccountId = (int)r.Fields["TransferAccountId"].Value;
        }
	}
}
