/*
 * Mutable record for one account transaction. It holds a date, description, category, amount and
 * reconciled flag, plus scheduling settings and links for transfers and splits. The constructor
 * seeds sentinel values: StopAfter is NULL_DATE (DateTime.MinValue), TransferSourceId and SplitId
 * are -1, and Id stays 0. Clone copies every field into a new instance but sets the copy's Id to
 * -1, so the copy does not carry the original's id.
 */
using LORVORIX.MPE.Util;
using System;

namespace LORVORIX.MPE.Domain {

	public class Transaction {

		// null date
        public static DateTime NULL_DATE = DateTime.MinValue;
		
		private int id;
		private int accountId;
		private DateTime date;
		private string description;
		private Action action;
		private int categoryId;
		private double amount;
		private bool reconciled;
		private string reference;
		private bool scheduled;
		/// <summary>
		/// Every, RepeatType and StopAfter are stored separately from the Repeat and Scheduled
		/// flags; nothing in this class makes them agree.
		/// </summary>
		private bool repeat;
		private int every;
		private RepeatType repeatType;
		private DateTime stopAfter;
		/// <summary>
		/// IsDestination and IsSplit are plain flags kept apart from TransferSourceId and SplitId;
		/// this class does not keep a flag and its id in step.
		/// </summary>
		private int transferSourceId;
		private bool isDestination;
		private bool isSplit;
		private int splitId;

		/// <summary>
		/// With these defaults a new transaction has no stop date, no transfer source and no split.
		/// Id is left at 0, unlike Clone, which uses -1.
		/// </summary>
		public Transaction() : base() {
			this.stopAfter = Transaction.NULL_DATE;
			this.transferSourceId = -1;
			this.splitId = -1;
		}

		public int Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}

		public int AccountId {
			get {
				return this.accountId;
			}
			set {
				this.accountId = value;
			}
		}

		public DateTime Date {
			get {
				return this.date;
			}
			set {
				this.date = value;
			}
		}

		public string Description {
			get {
				return this.description;
			}
			set {
				this.description = value;
			}
		}

		public Action Action {
			get {
				return this.action;
			}
			set {
				this.action = value;
			}
		}

		public int CategoryId {
			get {
				return this.categoryId;
			}
			set {
				this.categoryId = value;
			}
		}

		public double Amount {
			get {
				return this.amount;
			}
			set {
				this.amount = value;
			}
		}

		public bool Reconciled {
			get {
				return this.reconciled;
			}
			set {
				this.reconciled = value;
			}
		}

		public string Reference {
			get {
				return this.reference;
			}
			set {
				this.reference = value;
			}
		}

		public bool Scheduled {
			get {
				return this.scheduled;
			}
			set {
				this.scheduled = value;
			}
		}

		public bool Repeat {
			get {
				return this.repeat;
			}
			set {
				this.repeat = value;
			}
		}

		public int Every {
			get {
				return this.every;
			}
			set {
				this.every = value;
			}
		}

		public RepeatType RepeatType {
			get {
				return this.repeatType;
			}
			set {
				this.repeatType = value;
			}
		}

		public DateTime StopAfter {
			get {
				return this.stopAfter;
			}
			set {
				this.stopAfter = value;
			}
		}

		public int TransferSourceId {
			get {
				return this.transferSourceId;
			}
			set {
				this.transferSourceId = value;
			}
		}

		public bool IsDestination {
			get {
				return this.isDestination;
			}
			set {
				this.isDestination = value;
			}
		}

		public bool IsSplit {
			get {
				return this.isSplit;
			}
			set {
				this.isSplit = value;
			}
		}

		public int SplitId {
			get {
				return this.splitId;
			}
			set {
				this.splitId = value;
			}
		}

		/// <summary>
		/// Field-by-field copy through the property setters. It keeps the transfer and split links,
		/// so a clone of a transfer or split part still points to the same source id or split id.
		/// </summary>
		public Transaction Clone() {
			Transaction t = new Transaction();
			// This is -1 rather than the constructor's 0, so a clone's id differs from both a
			// fresh object's and its source's, unless the source's id is also -1.
			t.Id = -1;
			t.AccountId = this.accountId;
			t.Date = this.date;
			t.Description = this.description;
			t.Action = this.action;
			t.CategoryId = this.categoryId;
			t.Amount = this.amount;
			t.Reconciled = this.reconciled;
			t.Reference = this.reference;
			t.Scheduled = this.scheduled;
			t.Repeat = this.repeat;
			t.Every = this.every;
			t.RepeatType = this.repeatType;
			t.StopAfter = this.stopAfter;
			t.TransferSourceId = this.transferSourceId;
			t.IsDestination = this.isDestination;
			t.IsSplit = this.isSplit;
			t.SplitId = this.splitId;
			return t;
		}

	}
}
