/*
 * Exception whose fixed message reports that the destination category is a subcategory of the
 * source.
 */
using System;

namespace LORVORIX.MPE.DataMapper {

    public class SubCategoryException: Exception {
        public SubCategoryException() : base("The destination category is a subcategory of the source category.")
        {}
    }
}
