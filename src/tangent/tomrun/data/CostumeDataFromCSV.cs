/*
 * Raw costume CSV row filled by column name; PaymentType stays text and NeedBaseCostume stays an
 * int until CostumeData converts them.
 */
namespace tangent.tomrun.data
{
    public class CostumeDataFromCSV : CSV2ClassBase
    {
        public CostumeDataFromCSV()
        {
        }

        public int CharacterID { get; private set; }
        public int CostumeID { get; private set; }
        public string PrefabUIModelFile { get; private set; }
        public string PrefabGameModelFile { get; private set; }
        public string PaymentType { get; private set; }
        public int Price { get; private set; }
        public int NeedBaseCostume { get; private set; }
    }
}
