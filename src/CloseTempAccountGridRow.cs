/*
 * Adds a computed Balance, Debit minus Credit, to SanadradModel rows.
 */
namespace CaldaNia
{
    public class CloseTempAccountGridRow : JalnovoAccModel.SanadradModel
    {
        public decimal Balance
        {
            get { return Debit - Credit; }
        }
    }
}
