using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft;
using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

public class DataLoader
{
    public System.Action<bool> LocalDataUpdated;
    public System.Action<float> DataDownloading;
    public System.Action UpdatingFinished;
    public System.Action<System.Action> DownloadingAborted;
    public System.Action ServerUnavailable;

    public System.Action NotEnoughDiskSpace;

    private System.Action ConfigsLoaded;

    private INetworkService _networkService;

    private bool _isGlobalDownloaded;
    private bool _isLocalDownloaded;
    private bool _isLocalDataUpdated;

    private ConfigData _localConfig;
    private ConfigData _globalConfig;
    private ConfigData _currentConfig;

    private AppModel _appModel;

    private VuforiaController _vuforiaController;

    private string _pathGlobalConfig = "https://content.example/applications/{0}.json";
    private string _pathLocalConfig = Application.persistentDataPath + "/config.json";
    private string _pathLocalData = Application.persistentDataPath;

    private List<DataBase> _collectionsRemoval = new List<DataBase>();
    private List<DataBase> _collectionsUpdate = new List<DataBase>();

    //  INIT

    public void Initialize()
    {
        ConfigsLoaded += DataLoader_ConfigsLoaded;
        LocalDataUpdated += DataLoader_DataUpdated;

        _appModel = AppController.Instance.AppModel;
        _networkService = new NetworkService();

        _networkService.ServerUnavailable = ServerUnavailable;
        _networkService.NotEnoughDiskSpace = NotEnoughDiskSpace;

        _vuforiaController = AppController.Instance.VuforiaController;
        _vuforiaController.VuforiaInitilized += VuforiaController_VuforiaInitialized;
    }

    public void Release()
    {
        ConfigsLoaded -= DataLoader_ConfigsLoaded;
        LocalDataUpdated -= DataLoader_DataUpdated;

        _vuforiaController.VuforiaInitilized -= VuforiaController_VuforiaInitialized;
        _vuforiaController = null;

        _appModel = null;
        _networkService = null;
        _localConfig = null;
        _globalConfig = null;
    }

    //  PUBLIC METHODS
    public void DownloadAssets(CollectionData collection, Action onCompleted, Action<float> onUpdate)
    {
        List<EffectData> effects = _appModel.Effects.Values.Where(x => x.collection_id == collection.id && !x.isDownloaded).ToList();
        int maxCallBacks = effects.Count;
        int currentCallBacks = 0;
        float amountProgreesByEffect = 1f / effects.Count;

        Action<bool> onEffectDownloaded = delegate (bool result)
        {
            if (!result)
            {
                OnDownloadingAborted(delegate
                {
                    VerificationEfffect(collection);
                });
            }

            currentCallBacks++;

            if (onUpdate != null)
            {
                onUpdate(amountProgreesByEffect);
            }

            if (currentCallBacks != maxCallBacks)
            {
                return;
            }

            VerificationEfffect(_appModel.Collections[collection.id]);

            if (onCompleted != null)
            {
                onCompleted();
            }
        };

        foreach (EffectData item in effects)
        {
            DownloadEffectAssets(item, onEffectDownloaded);
        }

        // With every effect already downloaded no callback comes, so the collection completes here.
        if (maxCallBacks == 0)
        {
            VerificationEfffect(_appModel.Collections[collection.id]);

            if (onCompleted != null)
            {
                onCompleted();
            }
        }
    }

    //  PRIVATE METHODS
    private void LoadJsonData(string url, Action<bool, ConfigData> onSuccess)
    {
        ConfigData data = null;

        _networkService.SendRequest(url, delegate (bool isSuccess, INetworkResponse response)
        {
            if (isSuccess)
            {
                data = JsonConvert.DeserializeObject<ConfigData>(response.DataAsText);
            }

            if (onSuccess != null)
            {
                onSuccess(isSuccess, data);
            }
        });
    }

    private void DownloadConfigs()
    {
        string pathGlobal = string.Format(_pathGlobalConfig, Config.APP_ID);

        LoadJsonData(pathGlobal, delegate (bool isSuccess, ConfigData data)
        {
            _globalConfig = data;
            _isGlobalDownloaded = true;

            OnConfigsLoaded();
        });

        if (File.Exists(_pathLocalConfig))
        {
            string dataAsText = File.ReadAllText(_pathLocalConfig);
            _localConfig = JsonConvert.DeserializeObject<ConfigData>(dataAsText);
            _isLocalDownloaded = true;

            OnConfigsLoaded();
        }
        else
        {
            LoadJsonData(_pathLocalConfig, delegate (bool isSuccess, ConfigData data)
            {
                _localConfig = data;
                _isLocalDownloaded = true;

                OnConfigsLoaded();
            });
        }
    }

    //  CALLBACKS
    private void OnConfigsLoaded()
    {
        if (!_isLocalDownloaded || !_isGlobalDownloaded)
        {
            return;
        }

        if (ConfigsLoaded != null)
        {
            ConfigsLoaded();
        }
    }
    private void OnLocalDataUpdated(bool isLocalDataUpdated)
    {
        if (LocalDataUpdated != null)
        {
            LocalDataUpdated(isLocalDataUpdated);
        }
    }
    private void OnUpdatingFinished()
    {
        if (UpdatingFinished != null)
        {
            UpdatingFinished();
        }
    }
    private void OnLocalDataUpdating(float progress)
    {
        if (DataDownloading != null)
        {
            DataDownloading(progress);
        }
    }
    private void OnDownloadingAborted(Action onAborted)
    {
        if (DownloadingAborted != null)
        {
            DownloadingAborted(onAborted);
        }
    }
    private void OnServerUnavailable()
    {
        if (ServerUnavailable != null)
        {
            ServerUnavailable();
        }
    }

    private void DataLoader_ConfigsLoaded()
    {
        UpdateLocalConfig();
        CompareConfigs();
        UpdateLocalData();
    }

    private void DataLoader_DataUpdated(bool isLocalDataUpdated)
    {
        if (_currentConfig == null)
        {
            return;
        }

        SetDataToModel();
        VerificationData();
    }

    private void DataLoader_ServerUnavailable()
    {
        OnServerUnavailable();
    }

    //  UPDATE FILES
    //  FOR CONFIG

    private void UpdateLocalConfig()
    {
        if (_globalConfig == null)
        {
            return;
        }

        _currentConfig = _globalConfig;
        string dataAsJson = JsonConvert.SerializeObject(_globalConfig);

        if (!string.IsNullOrEmpty(dataAsJson))
        {
            File.WriteAllText(_pathLocalConfig, dataAsJson);
        }
    }

    private void CompareConfigs()
    {
        if (_localConfig == null && _globalConfig == null)
        {
            OnDownloadingAborted(delegate
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            });
            return;
        }

        if (_localConfig != null && _globalConfig == null)
        {
            _currentConfig = _localConfig;
            return;
        }

        if (_localConfig == null && _globalConfig != null)
        {
            _collectionsUpdate = new List<DataBase>(_currentConfig.collections.ToArray());
            return;
        }

        CompareData(_localConfig.collections.ToArray(), _globalConfig.collections.ToArray());
    }

    //  FOR DATA

    private void CompareData(DataBase[] localArray, DataBase[] globalArray)
    {
        _collectionsRemoval = new List<DataBase>(localArray);
        List<DataBase> addList = new List<DataBase>(globalArray);

        for (int i = 0; i < globalArray.Length; i++)
        {
            DataBase globalCollection = globalArray[i];

            for (int j = 0; j < localArray.Length; j++)
            {
                DataBase localCollection = localArray[j];

                if (globalCollection.id == localCollection.id)
                {
                    addList.Remove(globalCollection);

                    if (!File.Exists(_pathLocalData + "/collections/" + localCollection.id + "/large_icon.jpg"))
                    {
                        _collectionsUpdate.Add(localCollection);

                        break;
                    }

                    if (globalCollection.version != localCollection.version)
                    {
                        _collectionsUpdate.Add(localCollection);

                        break;
                    }

                    _collectionsRemoval.Remove(localCollection);
                    break;
                }
            }
        }

        _collectionsUpdate.AddRange(addList.GetRange(0, addList.Count));
    }

    private void UpdateLocalData()
    {
        int amountDataToUpdate = _collectionsUpdate.Count;
        int currentAmountUpdated = 0;

        string localPath = "/collections/";

        _isLocalDataUpdated = false;

        //  Remove
        foreach (DataBase item in _collectionsRemoval)
        {
            if (Directory.Exists(_pathLocalData + localPath + item.id))
            {
                Directory.Delete(_pathLocalData + localPath + item.id, true);
            }
        }

        //  Update
        if (_collectionsUpdate.Count == 0)
        {
            _isLocalDataUpdated = true;
            OnLocalDataUpdated(_isLocalDataUpdated);
            return;
        }
        int maxValue = _collectionsUpdate.Count;
        int currentValue = 0;

        float progress = 0;

        foreach (DataBase item in _collectionsUpdate)
        {
            DownloadCollectionAssets(item.id, delegate (bool isSuccess)
            {
                if (!isSuccess) //  no free memory or error 
                {
                    OnDownloadingAborted(delegate
                    {
                        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                    });
                }

                if (isSuccess)
                {
                    currentAmountUpdated++;
                    currentValue++;
                }

                if (DataDownloading != null) DataDownloading((float)currentAmountUpdated / amountDataToUpdate);

                if (currentValue == maxValue)
                {
                    _isLocalDataUpdated = true;
                }

                if (!_isLocalDataUpdated) return;

                OnLocalDataUpdated(_isLocalDataUpdated);
            });
        }
    }

    //  VERIFICATION

    private void VerificationData()
    {
        bool isVerified = true;

        foreach (CollectionData item in _currentConfig.collections)
        {
            string path = _pathLocalData + "/collections/" + item.id;
            string fileName = "/large_icon.jpg";

            if (!IsFolderValid(path, fileName, true))
            {
                isVerified = false;
            }
            else
            {
                VerificationEfffect(item);
            }
        }

        if (!isVerified)
        {
            OnDownloadingAborted(delegate
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            });
            return;
        }

        OnUpdatingFinished();
    }

    private bool IsFolderValid(string path, string fileName, bool deleteFolder)
    {
        if (File.Exists(path + fileName) && Directory.Exists(path))
        {
            return true;
        }

        if (!Directory.Exists(path))
        {
            return false;
        }

        if (!File.Exists(path + fileName) && deleteFolder)
        {
            Directory.Delete(path, true);
        }

        return false;
    }

    private void VerificationEfffect(CollectionData collection)
    {
        List<EffectData> effects = _appModel.Effects.Values.Where(x => x.collection_id == collection.id).ToList();
        string path = _pathLocalData + "/collections/" + collection.id;        

        collection.isValid = true;

        foreach (EffectData effect in effects)
        {
            string finalPath = path + "/" + effect.id;   

            effect.isDownloaded = true;

            if (!IsFolderValid(finalPath, "/dataset0.dat", true))
            {
                collection.isValid = false;
                effect.isDownloaded = false;
            }

            if (!IsFolderValid(finalPath, "/dataset0.xml", true))
            {
                collection.isValid = false;
                effect.isDownloaded = false;
            }

            //  Target doesn't have asset
            if (string.IsNullOrEmpty(effect.parent) && !IsFolderValid(finalPath, "/assets/assets", true))
            {
                collection.isValid = false;
                effect.isDownloaded = false;
            }
        }

        if (collection.GetDownloadedIndex() < 0 && collection.isValid) //if collection is valid and didn't downloaded
        {
            collection.SetDownloadedIndex(_appModel.GetMaxDownloadedIndex()+1);
        }
    }

    //  COLLECTION DATA TO MODEL
    private void SetDataToModel()
    {
        _appModel.SetCollectionsData(_currentConfig.collections);
        _appModel.SetEffectsData(_currentConfig.effects);
    }

    //  DOWNLOAD EFFECT
    public void DownloadEffectAssets(EffectData effect, Action<bool> onCompleted)
    {
        string path = string.Empty;
        string localPath = _pathLocalData + "/collections/" + effect.collection_id + "/" + effect.id;
        int maxCallback = 3;
        int currentAmount = 0;
        bool isSuccess = true;

        Action<bool> onEffectdownload = delegate (bool result)
                {
                    currentAmount++;
                    isSuccess &= result;

                    if (maxCallback == currentAmount && onCompleted != null)
                    {
                        onCompleted(isSuccess);
                    }
                };

        path = string.Format(NetworkRequests.GetDataXml, Config.APP_ID, "effects", effect.id);
        GetDataXml(path, localPath, onEffectdownload);

        path = string.Format(NetworkRequests.GetDataDat, Config.APP_ID, "effects", effect.id);
        GetDataDat(path, localPath, onEffectdownload);

        if (!string.IsNullOrEmpty(effect.parent))
        {
            //  if target has parent then we don't download asssets
            if (onEffectdownload != null)
            {
                onEffectdownload(true);
            }

            return;
        }

        path = string.Format(NetworkRequests.GetBundle, Config.APP_ID, effect.id, GetBundleType());
        localPath = localPath + "/assets";
        GetBundle(path, localPath, onEffectdownload);
    }

    //  DOWNLOAD COLLECTION

    public void DownloadCollectionAssets(int id, Action<bool> onComplete)
    {
        string path = string.Format(NetworkRequests.GetLargeIcon, Config.APP_ID, "collections", id);
        string localPath = Application.persistentDataPath + "/collections/" + id;

        GetLargeIcon(path, localPath, onComplete);
    }
    
    private void GetLargeIcon(string url, string path, Action<bool> onCompleted)
    {
        _networkService.SendRequestOnDownloadData(url, path, "/large_icon.jpg", onCompleted);
    }

    private void GetDataXml(string url, string path, Action<bool> onCompleted)
    {
        _networkService.SendRequestOnDownloadData(url, path, "/dataset0.xml", onCompleted);
    }

    private void GetDataDat(string url, string path, Action<bool> onCompleted)
    {
        _networkService.SendRequestOnDownloadData(url, path, "/dataset0.dat", onCompleted);
    }

    private void GetBundle(string url, string path, Action<bool> onCompleted)
    {
        _networkService.SendRequestOnDownloadData(url, path, "/assets", onCompleted);
    }

    private string GetBundleType()
    {
        string bundleType = string.Empty;
		
#if UNITY_ANDROID
			bundleType = "_android";
#endif
        return bundleType;
    }
    private void VuforiaController_VuforiaInitialized()
    {
        GetServerStatus();
    }

    private void GetServerStatus()
    {
        string url = string.Format(NetworkRequests.GetServerStatus, Config.APP_ID);

        _networkService.SendRequest(url, delegate (bool isSuccess, INetworkResponse responce)
        {
            bool serverStatus = false;

            if (isSuccess)
            {
                var responceData = JsonConvert.DeserializeObject<ResponceServerStatus>(responce.DataAsText);
                serverStatus = responceData.status;
            }

            if (serverStatus) 
            {
                OnServerUnavailable();
            }
            else 
            {
                DownloadConfigs();
            }
        });
    }
}
