/*
 * Holds one unit of measure for an item as plain settable properties, with no validation or
 * derived values; every field keeps its default (null, zero or false) until a caller sets it.
 */
namespace SOLRIFEN.WMDM.Common.ItemControl
{
	public class ItemUnitOfMeasure
	{
		private string m_sItemNo;
		public string ItemNo
		{
			get { return m_sItemNo; }
			set { m_sItemNo = value; }
		}

		private string m_sUofM;
		public string UnitOfMeasure
		{
			get { return m_sUofM; }
			set { m_sUofM = value; }
		}

		private string m_sDescription;
		public string Description
		{
			get { return m_sDescription; }
			set { m_sDescription = value; }
		}

		/// <summary>
		/// How many base units one of this unit represents.
		/// </summary>
		private decimal m_decQty;
		public decimal QuantityPerBaseUnitOfMeasure
		{
			get { return m_decQty; }
			set { m_decQty = value; }
		}

		private bool m_bIsBase;
		public bool IsBaseUnitOfMeasure 
		{
			get { return m_bIsBase; }
			set { m_bIsBase = value; }
		}

		public ItemUnitOfMeasure()
		{
		}
	}
}
