/*
 * Holds an index, a category id and an amount as plain settable properties, with no checks on any
 * value. The parameterless constructor leaves all three at zero.
 */
namespace LORVORIX.MPE.UI.Money
{
    public class Split
    {
        private int index;
        private int categoryId;
        private double amount;

        public Split()
        {
        }

        /// <summary>
        /// Copies the three values as given; amount is a double, so sums of amounts can carry
        /// binary rounding.
        /// </summary>
        public Split(int index, int categoryId, double amount)
        {
            this.index = index;
            this.categoryId = categoryId;
            this.amount = amount;
        }

        public int Index
        {
            get
            {
                return this.index;
            }

            set
            {
                this.index = value;
            }
        }

        public int CategoryId
        {
            get
            {
                return this.categoryId;
            }

            set
            {
                this.categoryId = value;
            }
        }

        public double Amount
        {
            get
            {
                return this.amount;
            }

            set
            {
                this.amount = value;
            }
        }
    }
}
