/*
 * Keeps a count of opened transactions in the SYSTEM_OPENED_TRANSACTIONS parameter through
 * ParameterMapper: opening adds 1, closing adds -1, and a reset saves the text "0".
 */
using System;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database; 
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.DataMapper {
    public class SystemMapper {
        
        public static void OpenTransaction() {
            ParameterMapper.AddToValue("SYSTEM_OPENED_TRANSACTIONS", 1);
        }

        public static void CloseTransaction() {
            ParameterMapper.AddToValue("SYSTEM_OPENED_TRANSACTIONS", -1);
        }

        public static void ResetOpenedTransactions() {
            ParameterMapper.Save(new Param("SYSTEM_OPENED_TRANSACTIONS", "0"));
        }

        /// <summary>
        /// Returns 0 when the parameter has never been saved; otherwise Int32.Parse turns its
        /// stored text into the count.
        /// </summary>
        public static int OpenedTransactions() {
            Param prm = ParameterMapper.Load("SYSTEM_OPENED_TRANSACTIONS");
            if (prm == null) {
                return 0;
            }

            return Int32.Parse(prm.Value);
        }

    }
}
