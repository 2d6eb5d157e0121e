/*
 * Singleton holding the character rows parsed from CSV. Each SetData replaces the list with a new
 * one, while DataClear empties the current list in place, so a list obtained earlier from
 * CharacterDataArray is emptied too.
 */
using System.Collections.Generic;
using UnityEngine;

namespace tangent.tomrun.data
{
    public class CharacterDataManager : DataLoader
    {
	    private static CharacterDataManager s_objSingleton = null;

	    private List<CharacterData> m_aCharacterData = new List<CharacterData>();

        private CharacterDataManager()
	    {
	    }

	    static public CharacterDataManager Instance 
	    {
		    get{
			    if(s_objSingleton == null)
			    {
				    s_objSingleton = new CharacterDataManager();
			    }
			    return s_objSingleton;
		    }
	    }

	    public List<CharacterData> CharacterDataArray
	    {
		    get{
			    return m_aCharacterData;
		    }
	    }

	    public void SetData(string strCSV)
	    {
		    Debug.Log("Character Data Loaded : " + strCSV);

		    CSV2Class<CharacterData> objCSV = new CSV2Class<CharacterData>();
		    objCSV.Load(strCSV);
		    m_aCharacterData = objCSV.All;
	    }

	    public void DataClear()
	    {
		    // Before any SetData this is the empty list made at construction.
		    if(m_aCharacterData != null)
			    m_aCharacterData.Clear();
	    }
    }
}
