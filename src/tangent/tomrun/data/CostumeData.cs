/*
 * Read-only costume record built from one CostumeDataFromCSV row, converting its fields on
 * construction.
 */
namespace tangent.tomrun.data
{
    public class CostumeData
    {
        private int m_nCostumeID;
        private string m_strPrefabUIModelFile;
        private string m_strPrefabGameModelFile;
        private int m_nPaymentType;
        private int m_nPrice;
        private bool m_bNeedBaseCostume;

        /// <summary>
        /// Values are copied once, so later changes to the CSV row object do not show here.
        /// </summary>
        public CostumeData(CostumeDataFromCSV objCSVData)
        {
            m_nCostumeID = objCSVData.CostumeID;
            m_strPrefabUIModelFile = objCSVData.PrefabUIModelFile;
            m_strPrefabGameModelFile = objCSVData.PrefabGameModelFile;
            // PaymentType arrives as text and is stored as the item ID that
            // ItemDataCSV.ConvertItemId returns for it.
            m_nPaymentType = ItemDataCSV.ConvertItemId(objCSVData.PaymentType);
            m_nPrice = objCSVData.Price;
            // Only the value 1 counts as true; 0, 2 or a blank cell (read as 0) give false.
            m_bNeedBaseCostume = objCSVData.NeedBaseCostume == 1;
        }

        public int CostumeID
        {
            get
            {
                return m_nCostumeID;
            }
        }

        public string PrefabUIModelFile
        {
            get
            {
                return m_strPrefabUIModelFile;
            }
        }

        public string PrefabGameModelFile
        {
            get
            {
                return m_strPrefabGameModelFile;
            }
        }

        public int PaymentType
        {
            get
            {
                return m_nPaymentType;
            }
        }

        public int Price
        {
            get
            {
                return m_nPrice;
            }
        }

        public bool NeedBaseCostume
        {
            get
            {
                return m_bNeedBaseCostume;
            }
        }
    }
}
