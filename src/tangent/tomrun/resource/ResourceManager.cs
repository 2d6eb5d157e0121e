/*
 * Lazily created singleton that serves item and vehicle-skill sprites from Resources through
 * per-key caches, and lends out pooled character, vehicle and toy model instances. StartPreloading
 * must run first: it stores the hidden container and a finish callback, then ResourcePreLoader
 * fills the model maps and hands them over in OnResourcePreloaderComplete. Acquire methods reset a
 * pooled model's transform and report it through an event, and Release methods park it inactive
 * under the hidden container. Item models are not pooled: each load instantiates a fresh copy, and
 * each release destroys it.
 */
using System.Collections.Generic;
using tangent.tomrun.data;
using tangent.tomrun.item;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.resource
{
	public class ResourceManager
	{
		public delegate void ON_FINISH_PRELOAD();
		public delegate void delegateOnUIStartUsingCharacterModels();
		public delegate void delegateOnUIEndUsingCharacterModels();
		public delegate void delegateOnCharacterModelAcquired(object _requester, GameObject _model);
		public delegate void delegateOnCharacterModelReleased(object _requester, GameObject _model);
		public delegate void delegateOnVehicleModelAcquired(object _requester, GameObject _model);
		public delegate void delegateOnVehicleModelReleased(object _requester, GameObject _model);
		public delegate void delegateOnToyModelAcquired(object _requester, GameObject _model);
		public delegate void delegateOnToyModelReleased(object _requester, GameObject _model);

		/// <summary>
		/// Invoked without a null check when the preloader reports completion, so it must be set by
		/// then.
		/// </summary>
		private ON_FINISH_PRELOAD m_fnOnFinishPreload;
		/// <summary>
		/// Parent for released models, set by StartPreloading, so every Release method needs that
		/// call to have happened first.
		/// </summary>
		private GameObject m_hiddenObjectContainer;
		private Dictionary<int, Sprite> m_loadedItemIconList = new Dictionary<int,Sprite>();
		private Dictionary<int, Sprite> m_loadedSetProductIconList = new Dictionary<int, Sprite>();
		private Dictionary<VehicleSkillType, Sprite> m_loadedVehicleSkillIconList = new Dictionary<VehicleSkillType, Sprite>();
		private Dictionary<VehicleSkillType, Sprite> m_loadedVehicleSkillMiniIconList = new Dictionary<VehicleSkillType, Sprite>();

		/// <summary>
		/// Model maps are keyed by ID strings. Until preloading finishes they are the empty maps
		/// created here, so every Acquire returns null.
		/// </summary>
		private Dictionary<string, GameObject> m_uiCharacterModelList = new Dictionary<string, GameObject>();
		private Dictionary<string, GameObject> m_gameCharacterModelList = new Dictionary<string, GameObject>();
		
		private Dictionary<string, GameObject> m_uiVehicleModelList = new Dictionary<string, GameObject>();
		private Dictionary<string, GameObject> m_gameVehicleModelList = new Dictionary<string, GameObject>();
		private Dictionary<string, GameObject> m_gameToyModelList = new Dictionary<string, GameObject>();
	
		public event delegateOnUIStartUsingCharacterModels	OnUIStartUsingCharacterModels;
		public event delegateOnUIEndUsingCharacterModels	OnUIEndUsingCharacterModels;
		public event delegateOnCharacterModelAcquired		OnCharacterModelAcquired;
		public event delegateOnCharacterModelReleased		OnCharacterModelReleased;
		public event delegateOnVehicleModelAcquired OnVehicleModelAcquired;
		public event delegateOnVehicleModelReleased OnVehicleModelReleased;
		public event delegateOnToyModelAcquired OnToyModelAcquired;
		public event delegateOnToyModelReleased OnToyModelReleased;

		/// <summary>
		/// 싱글톤
		/// </summary>
		private static ResourceManager s_objSingleton = null;
		public static ResourceManager Instance
		{
			get
			{
				if(null == s_objSingleton)
				{
					s_objSingleton = new ResourceManager();
				}
				return s_objSingleton;
			}
		}

		private ResourceManager()
		{
		}


		/// <summary>
		/// Drops only the singleton reference. The next Instance access builds a new manager with
		/// empty caches, no subscribers and no container.
		/// </summary>
		public void DataClear()
		{
			s_objSingleton = null;
		}

		public void StartPreloading(ON_FINISH_PRELOAD _fnOnFinishPreload, GameObject _hiddenObjectContainer)
		{
			m_hiddenObjectContainer = _hiddenObjectContainer;
			m_fnOnFinishPreload = _fnOnFinishPreload;

			// Each call adds another subscription. ResourcePreLoader.Instance must already exist,
			// because it is set in that component's Awake.
			ResourcePreLoader.Instance.OnCompleteLoadEvent += OnResourcePreloaderComplete;
			ResourcePreLoader.Instance.StartLoading(m_hiddenObjectContainer.transform);
		}

		public Sprite GetIcon(ProductData _productData)
		{
			// Set products use their own icon folder keyed by set ID, and any other product falls
			// through to its item's icon.
			if (_productData is SetProductData)
			{
				var setProductData = _productData as SetProductData;
				Sprite sp = null;
				// Only sprites that were found are cached, so a missing icon is looked up in
				// Resources again on every call.
				if (m_loadedSetProductIconList.TryGetValue(setProductData.ID, out sp) == false)
				{
					sp = Resources.Load<Sprite>("Sprite/EventProductIcon/" + setProductData.ID);
					if (sp != null)
					{
						m_loadedSetProductIconList[setProductData.ID] = sp;
					}
				}
				return sp;
			}
			else
			{
				return GetIcon(_productData.ItemData.ID);
			}
		}
		public Sprite GetIcon(Item _item)
		{
			return GetIcon(_item.ID);
		}
		public Sprite GetIcon(int nItemID)
		{
			Sprite sp = null;
			if(!m_loadedItemIconList.TryGetValue(nItemID, out sp))
			{
				string name = "";
				// Predefined IDs load by enum name and all other IDs load by number. For example,
				// an undefined ID 1234 loads Sprite/ItemIcon/1234.
				if(System.Enum.IsDefined(typeof(ITEM_PREDEFINED_ID), nItemID))
				{
					name = ((ITEM_PREDEFINED_ID)nItemID).ToString();
				}
				else
				{
					name = nItemID.ToString();
				}

				sp = Resources.Load<Sprite>("Sprite/ItemIcon/"+name);
				if(sp != null)
					m_loadedItemIconList[nItemID] = sp;
			}
			return sp;
		}
		/// <summary>
		/// Full-size and mini skill icons are cached in separate maps, loaded by enum name from the
		/// VehicleSkill folder and its Mini subfolder respectively.
		/// </summary>
		public Sprite GetVehicleSkillIcon(VehicleSkillType _skillType)
		{
			Sprite sp = null;
			if (m_loadedVehicleSkillIconList.TryGetValue(_skillType, out sp) == false)
			{
				sp = Resources.Load<Sprite>("Sprite/VehicleSkill/" + _skillType.ToString());
				if (sp != null)
					m_loadedVehicleSkillIconList[_skillType] = sp;
			}
			return sp;
		}
		public Sprite GetVehicleSkillIconMini(VehicleSkillType _skillType)
		{
			Sprite sp = null;
			if (m_loadedVehicleSkillMiniIconList.TryGetValue(_skillType, out sp) == false)
			{
				sp = Resources.Load<Sprite>("Sprite/VehicleSkill/Mini/" + _skillType.ToString());
				if (sp != null)
					m_loadedVehicleSkillMiniIconList[_skillType] = sp;
			}
			return sp;
		}

		public void DispatchUIStartUsingCharacterModelsEvent()
		{
			if (OnUIStartUsingCharacterModels != null)
				OnUIStartUsingCharacterModels();
		}
		public void DispatchUIEndUsingCharacterModelsEvent()
		{
			if (OnUIEndUsingCharacterModels != null)
				OnUIEndUsingCharacterModels();
		}
		/// <summary>
		/// Returns the pooled instance for this character and costume, or null if none was
		/// preloaded. The event fires in both cases, passing the null through. Reparenting and
		/// activation are left to the caller.
		/// </summary>
		public GameObject AcquireUICharacterModel(object _requester, int _idCharacter, int _idCostume)
		{
			GameObject model = null;
			if (m_uiCharacterModelList.TryGetValue(CostumeDataManager.CostumeIDString(_idCharacter, _idCostume), out model))
			{
				model.transform.localScale = Vector3.one;
				model.transform.localPosition = Vector3.zero;
				// UI models turn toward the world point Vector3.back, while game models turn
				// toward Vector3.forward.
				model.transform.LookAt(Vector3.back);
			}
			if (OnCharacterModelAcquired != null)
				OnCharacterModelAcquired(_requester, model);
			return model;
		}
		public GameObject AcquireGameCharacterModel(object _requester, int _idCharacter, int _idCostume)
		{
			GameObject model = null;
			// The preloaded UI and game character maps point to the same instances, so this
			// returns the same object as the UI acquire for the same key.
			if (m_gameCharacterModelList.TryGetValue(CostumeDataManager.CostumeIDString(_idCharacter, _idCostume), out model))
			{
				model.transform.localScale = Vector3.one;
				model.transform.localPosition = Vector3.zero;
				model.transform.LookAt(Vector3.forward);
			}
			if (OnCharacterModelAcquired != null)
				OnCharacterModelAcquired(_requester, model);
			return model;
		}
		/// <summary>
		/// Resets facing, scale and position before reparenting. SetParent with false keeps those
		/// local values, so the model rests at the container's origin, inactive until its next
		/// acquire.
		/// </summary>
		public void ReleaseCharacterModel(object _requester, GameObject _characterModel)
		{
			_characterModel.transform.LookAt(Vector3.forward);
			_characterModel.transform.localScale = Vector3.one;
			_characterModel.transform.localPosition = Vector3.zero;
			_characterModel.transform.SetParent(m_hiddenObjectContainer.transform, false);
			_characterModel.SetActive(false);
			
			if (OnCharacterModelReleased != null)
				OnCharacterModelReleased(_requester, _characterModel);
		}

		public GameObject AcquireUIVehicleModel(object _requester, int _vehicleID, int _optionIndex)
		{
			GameObject model = null;
			// Vehicles are keyed by vehicle ID alone, and _optionIndex takes no part in the
			// lookup.
			if (m_uiVehicleModelList.TryGetValue(VehicleDataManager.VehicleIDString(_vehicleID), out model))
			{
				model.transform.localScale = Vector3.one;
				model.transform.localPosition = Vector3.zero;
				model.transform.LookAt(Vector3.back);
			}
			if (OnVehicleModelAcquired != null)
				OnVehicleModelAcquired(_requester, model);
			return model;
		}
		public GameObject AcquireGameVehicleModel(object _requester, int _vehicleID, int _optionIndex)
		{
			GameObject model = null;
			if (m_gameVehicleModelList.TryGetValue(VehicleDataManager.VehicleIDString(_vehicleID), out model))
			{
				model.transform.localScale = Vector3.one;
				model.transform.localPosition = Vector3.zero;
				model.transform.LookAt(Vector3.forward);
			}
			if (OnVehicleModelAcquired != null)
				OnVehicleModelAcquired(_requester, model);
			return model;
		}
		public void ReleaseVehicleModel(object _requester, GameObject _vehicleModel)
		{
			_vehicleModel.transform.LookAt(Vector3.forward);
			_vehicleModel.transform.localScale = Vector3.one;
			_vehicleModel.transform.localPosition = Vector3.zero;
			_vehicleModel.transform.SetParent(m_hiddenObjectContainer.transform, false);
			_vehicleModel.SetActive(false);

			if (OnVehicleModelReleased != null)
				OnVehicleModelReleased(_requester, _vehicleModel);
		}

		/// <summary>
		/// Toys are keyed by prefab name, so toy IDs that share a prefab receive the same instance.
		/// </summary>
		public GameObject AcquireGameToyModel(object _requester, ITEM_PREDEFINED_ID _toyID)
		{
			GameObject model = null;
			if (m_gameToyModelList.TryGetValue(ToyDataManager.Instance.GetToyPrefabName(_toyID), out model))
			{
				model.transform.localScale = Vector3.one;
				model.transform.localPosition = Vector3.zero;
				model.transform.LookAt(Vector3.forward);
			}
			if (OnToyModelAcquired != null)
				OnToyModelAcquired(_requester, model);
			return model;
		}
		public void ReleaseToyModel(object _requester, GameObject _toyModel)
		{
			_toyModel.transform.LookAt(Vector3.forward);
			_toyModel.transform.localScale = Vector3.one;
			_toyModel.transform.localPosition = Vector3.zero;
			_toyModel.transform.SetParent(m_hiddenObjectContainer.transform, false);
			_toyModel.SetActive(false);

			if (OnToyModelReleased != null)
				OnToyModelReleased(_requester, _toyModel);
		}

		/// <summary>
		/// Takes over the preloader's dictionary objects in place of the empty maps, then signals
		/// the caller that preloading is done.
		/// </summary>
		void OnResourcePreloaderComplete(
			Dictionary<string, GameObject> dicCharacterModel_UI,
			Dictionary<string, GameObject> dicCharacterModel_InGame, 
			Dictionary<string, GameObject> dicVehicleModel_UI,
			Dictionary<string, GameObject> dicVehicleModel_InGame,
			Dictionary<string, GameObject> dicToyModel_InGame)
		{
			m_uiCharacterModelList = dicCharacterModel_UI;
			m_gameCharacterModelList = dicCharacterModel_InGame;
			m_uiVehicleModelList = dicVehicleModel_UI;
			m_gameVehicleModelList = dicVehicleModel_InGame;
			m_gameToyModelList = dicToyModel_InGame;

			m_fnOnFinishPreload();
		}

		/***

		 * 모델링 로드 및 반납 메소드 
		 
		 ***/

		//아이템 모델링 
		public GameObject LoadItemModel(ITEM_PREDEFINED_ID eItemID)
		{
			// Each call loads the prefab by enum name and returns a fresh instance, which the
			// caller must pass to ReleaseItemModel.
			string strResourceName = "ArtResources/Prefabs/Item/" + eItemID.ToString();

			GameObject objItemModel = Resources.Load(strResourceName) as GameObject;

			GameObject objInstance = GameObject.Instantiate(objItemModel);
			
			return objInstance;
		}

		public void ReleaseItemModel(GameObject objItem)
		{
			GameObject.Destroy(objItem);
			// Once the instance is destroyed, unused assets such as its prefab can be unloaded,
			// and this unload runs asynchronously.
			Resources.UnloadUnusedAssets();

		}
	} // end class
} // end namespace
