/*
 * Holds a contact's first and last name, phone number and email address. Each value is a string
 * property that can be read and set with no checking or formatting.
 */
namespace LORVORIX.MPE.Domain {

	public class Contact {

		private string firstName;
		private string lastName;
		private string phoneNumber;
		private string emailAddress;

		public Contact() : base() {
		}

		public string FirstName {
			get {
				return this.firstName;
			}
			set {
				this.firstName = value;
			}
		}

		public string LastName {
			get {
				return this.lastName;
			}
			set {
				this.lastName = value;
			}
		}

		public string PhoneNumber {
			get {
				return this.phoneNumber;
			}
			set {
				this.phoneNumber = value;
			}
		}

		public string EmailAddress {
			get {
				return this.emailAddress;
			}
			set {
				this.emailAddress = value;
			}
		}
	}

}
