/*
 * Carries a spreadsheet formula as text together with an array of cell references. Both are stored
 * as given, with no checks, and InnerData is never set, so GetAndCast on this item yields null.
 */
using CaldeMex.Xlsx.LowLayer.DOM;

namespace CaldeMex.Xlsx.Data
{
    /// <summary>
    /// Marked [Serializable] like its siblings, so a DocumentDataSource holding one serializes.
    /// </summary>
    [System.Serializable]
    public class FormulaDataItem: DataItem
    {
        #region Fields

        private string _formulaInternal;

        /// <summary>
        /// Stays null until CellReferences is assigned, because the constructor sets only the
        /// formula.
        /// </summary>
        private CellReference[] _cellReferenceInternal;

        #endregion

        public FormulaDataItem(string formula)
        {
            this.Formula = formula;
        }

        #region Properties

        public string Formula
        {
            get
            {
                return this._formulaInternal;
            }

            set
            {
                this._formulaInternal = value;
            }
        }

        public CellReference[] CellReferences
        {
            get
            {
                return this._cellReferenceInternal;
            }

            set
            {
                this._cellReferenceInternal = value;
            }
        }

        #endregion
    }
}
