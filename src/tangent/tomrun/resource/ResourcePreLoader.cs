/*
 * Scene component that builds the model pools ResourceManager hands out. A single coroutine chain
 * runs characters, then vehicles, then toys. Each stage first loads prefabs asynchronously into a
 * cache keyed by file or prefab name, then instantiates an inactive copy per entry under the given
 * parent and records it in a map. Frame yields between steps spread the work across frames. When
 * all stages finish, the five maps are passed to OnCompleteLoadEvent, whose subscriber keeps those
 * same dictionary objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.resource
{
	public class ResourcePreLoader : MonoBehaviour
	{
		internal delegate void OnCompleteLoadDelegate(Dictionary<string, GameObject> dicCharacterModel_UI,
			Dictionary<string, GameObject> dicCharacterModel_InGame,
			Dictionary<string, GameObject> dicVehicleModel_UI,
			Dictionary<string, GameObject> dicVehicleModel_InGame,
			Dictionary<string, GameObject> dicToyModel_InGame);

		/// <summary>
		/// Set by the first instance's Awake, and ResourceManager reaches the loader only through
		/// this reference.
		/// </summary>
		internal static ResourcePreLoader Instance;
		internal event OnCompleteLoadDelegate OnCompleteLoadEvent;

		/// <summary>
		/// Created fresh by the create stages, so these stay null until those stages run.
		/// </summary>
		private Dictionary<string, GameObject> m_dicCharacterModel_UI;
		private Dictionary<string, GameObject> m_dicCharacterModel_InGame;
		private Dictionary<string, GameObject> m_dicVehicleModel_UI;
		private Dictionary<string, GameObject> m_dicVehicleModel_InGame;
		private Dictionary<string, GameObject> m_dicToyModel_InGame;

		/// <summary>
		/// Prefab caches keyed by file name, so a file used by several costumes or vehicles is
		/// loaded once.
		/// </summary>
		private Dictionary<string, GameObject> m_prefabCharacterModelList = new Dictionary<string, GameObject>();
		private Dictionary<string, GameObject> m_prefabVehicleModelList = new Dictionary<string, GameObject>();
		private Dictionary<string, GameObject> m_prefabToyModelList = new Dictionary<string, GameObject>();

		public void Awake()
		{
			// The first instance wins; a later instance does not replace it, and only the first
			// one's OnDestroy clears the static reference.
			if (Instance == null)
			{
				Instance = this;
			}
		}

		public void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// Clears the prefab caches and model maps. Because ResourceManager holds these same map
		/// objects after completion, its pools are emptied too. The map clears need loading to have
		/// run, since the maps are null before that.
		/// </summary>
		public void DataClear()
		{
            m_prefabCharacterModelList.Clear();
			m_prefabVehicleModelList.Clear();

			m_dicCharacterModel_UI.Clear();
			m_dicCharacterModel_InGame.Clear();
			m_dicVehicleModel_UI.Clear();
			m_dicVehicleModel_InGame.Clear();
		}

		public void StartLoading(Transform tfmParent)
		{
			// The coroutine runs on this component, so deactivating its GameObject or destroying
			// it stops loading, and no completion event fires.
			StartCoroutine(LoadAndCreate(tfmParent));
		}

		private IEnumerator LoadAndCreate(Transform tfmParent)
		{
            yield return null;

            // Each load stage must finish before its create stage, because the create stage
            // indexes the prefab cache directly and would throw on a missing key.
            yield return StartCoroutine(StartCharacterLoading());
            yield return StartCoroutine(CreateCharacterModel(tfmParent));

            yield return StartCoroutine(StartVehicleLoading());
            yield return StartCoroutine(CreateVehicleModel(tfmParent));

			yield return StartCoroutine(StartToyLoading());
			yield return StartCoroutine(CreateToyModel(tfmParent));

			// Raised once, at the very end, and only if there is a subscriber; without one, the
			// built maps stay here.
			if (OnCompleteLoadEvent != null)
				OnCompleteLoadEvent(m_dicCharacterModel_UI, m_dicCharacterModel_InGame, m_dicVehicleModel_UI, m_dicVehicleModel_InGame, m_dicToyModel_InGame);
		}
		
		internal IEnumerator StartCharacterLoading()
        {
            yield return null;
            
            // 프리팹 로딩
			foreach (var characterData in CharacterDataManager.Instance.CharacterDataArray)
			{
				var listCurrentCostumeData = CostumeDataManager.Instance.GetCostumeDataByCharacterID(characterData.CharacterID);
				foreach (var costumeData in listCurrentCostumeData)
				{
					GameObject prefabUICharacterModel = null;
					if (m_prefabCharacterModelList.TryGetValue(costumeData.PrefabUIModelFile, out prefabUICharacterModel) == false)
					{
						ResourceRequest rqSync = Resources.LoadAsync<GameObject>("ArtResources/Prefabs/Character/" + costumeData.PrefabUIModelFile);
						// Polls the async request one frame at a time. A load that finds nothing
						// stores null, which the create stage later skips.
						while (rqSync.isDone == false)
						{
							yield return null;
						}
						prefabUICharacterModel = rqSync.asset as GameObject;
						DontDestroyOnLoad(prefabUICharacterModel);
                        m_prefabCharacterModelList[costumeData.PrefabUIModelFile] = prefabUICharacterModel;
					}
				}
			}
        }

		private IEnumerator CreateCharacterModel(Transform tfmParent)
		{
			yield return null;

			// The maps are replaced rather than cleared, so a second run produces new dictionary
			// objects and leaves the earlier ones with whoever holds them.
			m_dicCharacterModel_UI = new Dictionary<string, GameObject>();
			m_dicCharacterModel_InGame = new Dictionary<string, GameObject>();
			
			// 캐릭터 만들기
			foreach (var characterData in CharacterDataManager.Instance.CharacterDataArray)
			{
				var listCurrentCostumeData = CostumeDataManager.Instance.GetCostumeDataByCharacterID(characterData.CharacterID);
				foreach (var costumeData in listCurrentCostumeData)
				{
					// The same CostumeIDString key that ResourceManager's acquire methods build
					// from character and costume IDs.
					string modelKey = CostumeDataManager.CostumeIDString(characterData.CharacterID, costumeData.CostumeID);
					GameObject prefabUICharacterModel = m_prefabCharacterModelList[costumeData.PrefabUIModelFile];
					if (prefabUICharacterModel == null)
					{
					}
					else
					{
						// Instances start inactive, and ResourceManager leaves activation to
						// whoever acquires them.
						GameObject objUIInstance = GameObject.Instantiate(prefabUICharacterModel);
						objUIInstance.SetActive(false);
						objUIInstance.transform.localScale = Vector3.one;
						objUIInstance.transform.parent = tfmParent;
						m_dicCharacterModel_UI[modelKey] = objUIInstance;
						// The UI and in-game maps get the same instance; no separate game model is
						// created for characters.
						m_dicCharacterModel_InGame[modelKey] = objUIInstance;					
					}

					// Two frame waits per costume, whether or not an instance was made.
					yield return null;
					yield return null;

				}
			}
		}
		
		internal IEnumerator StartVehicleLoading()
        {
            yield return null;
			
            // 프리팹 로딩
			VehicleData[] vehicleDataList = VehicleDataManager.Instance.GetVehicleDataList();
			foreach (var vehicleData in vehicleDataList)
			{
				var optionData = vehicleData.GetOption();
				// A vehicle with no game model file skips that load only; its UI model is still loaded.
				if (optionData.PrefabGameModelFile != null && optionData.PrefabGameModelFile.Length > 0)
				{
					GameObject prefabGameVehicleModel = null;
					// Game and UI files share one cache, so a file listed as both is loaded only
					// once.
					if (m_prefabVehicleModelList.TryGetValue(optionData.PrefabGameModelFile, out prefabGameVehicleModel) == false)
					{
						ResourceRequest rqSync = Resources.LoadAsync<GameObject>("ArtResources/Prefabs/Wing/" + optionData.PrefabGameModelFile);
						while (rqSync.isDone == false)
						{
							yield return null;
						}
						prefabGameVehicleModel = rqSync.asset as GameObject;
						DontDestroyOnLoad(prefabGameVehicleModel);
						m_prefabVehicleModelList.Add(optionData.PrefabGameModelFile, prefabGameVehicleModel);
						// Extra frame waits follow only actual loads; files already cached add
						// none.
						yield return null;
						yield return null;
					}
				}

				if (optionData.PrefabUIModelFile != null && optionData.PrefabUIModelFile.Length > 0)
                {
                    GameObject prefabUIVehicleModel = null;
                    if (m_prefabVehicleModelList.TryGetValue(optionData.PrefabUIModelFile, out prefabUIVehicleModel) == false)
                    {
                        // 로드
                        ResourceRequest rqSync = Resources.LoadAsync<GameObject>("ArtResources/Prefabs/Wing/" + optionData.PrefabUIModelFile);
                        while (rqSync.isDone == false)
                        {
                            yield return null;
                        }
                        prefabUIVehicleModel = rqSync.asset as GameObject;
                        DontDestroyOnLoad(prefabUIVehicleModel);
						m_prefabVehicleModelList[optionData.PrefabUIModelFile] = prefabUIVehicleModel;

						yield return null;
						yield return null;
                    } 
                }
			}
        }
		
		private IEnumerator CreateVehicleModel(Transform tfmParent)
		{
			yield return null;

            m_dicVehicleModel_UI = new Dictionary<string, GameObject>();
			m_dicVehicleModel_InGame = new Dictionary<string, GameObject>();

			VehicleData[] vehicleDataList = VehicleDataManager.Instance.GetVehicleDataList();
			foreach (var vehicleData in vehicleDataList)
			{
				var optionData = vehicleData.GetOption();
				string modelKey = VehicleDataManager.VehicleIDString(vehicleData.ID);
				// Only the UI model file is instantiated. A vehicle without one gets no entry in
				// either map, so its acquire returns null.
				if (optionData.PrefabUIModelFile != null && optionData.PrefabUIModelFile.Length > 0)
				{
					GameObject prefabUIVehicleModel = m_prefabVehicleModelList[optionData.PrefabUIModelFile];

                    if (prefabUIVehicleModel != null)
                    {
                        GameObject objInstance = GameObject.Instantiate(prefabUIVehicleModel);
                        objInstance.SetActive(false);
                        objInstance.transform.localScale = Vector3.one;
                        objInstance.transform.parent = tfmParent;
                        m_dicVehicleModel_UI[modelKey] = objInstance;
                        // Both maps hold the UI instance, keyed by VehicleIDString of the vehicle
                        // ID.
                        m_dicVehicleModel_InGame[modelKey] = objInstance;
                    }

					yield return null;
					yield return null;
				}
			}
		}

		internal IEnumerator StartToyLoading()
		{
			yield return null;

			// 프리팹 로딩
			var toyPrefabNameList = ToyDataManager.Instance.GetToyPrefabNameList();
			// Names already cached are skipped, so a name repeated in the list loads once.
			for (int i = 0; i < toyPrefabNameList.Count; ++i)
			{
				GameObject prefabGameToyModel = null;
				if (m_prefabToyModelList.TryGetValue(toyPrefabNameList[i], out prefabGameToyModel) == false)
				{
					ResourceRequest rqSync = Resources.LoadAsync<GameObject>("ArtResources/Prefabs/Toy/" + toyPrefabNameList[i]);
					while (rqSync.isDone == false)
					{
						yield return null;
					}
					prefabGameToyModel = rqSync.asset as GameObject;
					DontDestroyOnLoad(prefabGameToyModel);
					m_prefabToyModelList.Add(toyPrefabNameList[i], prefabGameToyModel);

					yield return null;
					yield return null;
				}
			}
		}
		
		private IEnumerator CreateToyModel(Transform tfmParent)
		{
			yield return null;

			m_dicToyModel_InGame = new Dictionary<string, GameObject>();

			var toyDataList = ToyDataManager.Instance.GetToyDataList();
			foreach (var data in toyDataList)
			{
				// Keyed by prefab name, as the prefabs were loaded and as ResourceManager looks them up.
				GameObject prefabToyModel = m_prefabToyModelList[data.Value.PrefabName];
				if (prefabToyModel != null)
				{
					//not in lobby use 
                    GameObject objInstance = GameObject.Instantiate(prefabToyModel);
					
					objInstance.SetActive(false);
					// Toys keep their prefab scale; unlike characters and vehicles, localScale is
					// not reset here.
					objInstance.transform.parent = tfmParent;

					m_dicToyModel_InGame[data.Value.PrefabName] = objInstance;
				}

				// Two frame waits per toy entry, including entries whose prefab is null.
				yield return null;
				yield return null;
			}
		}
	} // end class

} // end namespace
