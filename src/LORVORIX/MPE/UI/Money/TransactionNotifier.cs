/*
 * Broadcasts transaction insert, update and delete events to a shared observer list. Register and
 * Unregister are instance methods but change the static list, so every TransactionNotifier
 * instance feeds the same set. The static Insert, Update and Delete then call each registered
 * observer in registration order, passing the transaction, or only its id on delete.
 */
using System.Collections;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
	public class TransactionNotifier
	{
		private static ArrayList observers = new ArrayList();

		public TransactionNotifier()
		{
		}

		public static void Insert(Transaction transaction)
		{
			for (int i = 0; i < observers.Count; i++)
			{
				TransactionObserver observer = (TransactionObserver) observers[i];
				observer.NotifyInsertTransaction(transaction);
			}
		}

		public static void Update(Transaction transaction)
		{
			for (int i = 0; i < observers.Count; i++)
			{
				TransactionObserver observer = (TransactionObserver) observers[i];
				observer.NotifyUpdateTransaction(transaction);
			}
		}

		public static void Delete(int transactionId)
		{
			for (int i = 0; i < observers.Count; i++)
			{
				TransactionObserver observer = (TransactionObserver) observers[i];
				observer.NotifyDeleteTransaction(transactionId);
			}
		}

		public void Register(TransactionObserver observer)
		{
			// Duplicates are not checked, so registering the same observer twice means two calls
			// per event.
			observers.Add(observer);
		}

		public void Unregister(TransactionObserver observer)
		{
			observers.Remove(observer);
		}
	}

	public interface TransactionObserver
	{
		void NotifyInsertTransaction(Transaction transaction);
		void NotifyUpdateTransaction(Transaction transaction);
		void NotifyDeleteTransaction(int transactionId);
	}
}
