/*
 * Unity components for sound playback, in-app purchases and screen-relative GUI layout.
 * AudioManager and CloverPurchases are lazily created singletons. A successful coin purchase in
 * CloverPurchases plays a sound through AudioManager, updates the coin total stored in PlayerPrefs
 * and refreshes the coin text shown by BombManager and MainMenu. GUIAspectHelper moves its object
 * to a fixed fraction of the screen for the current orientation. GUIScaleHelper rewrites a
 * 16-vertex mesh so its border strips keep the same size whatever the object's scale.
 * AsteroidManager has empty Start and Update methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AsteroidManager : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Cached instance. It is filled on first access to Instance and reused after that.
    /// </summary>
    private static AudioManager ms_Instance;

    /// <summary>
    /// Every AudioSource these methods start is added here. Entries are destroyed when their clip
    /// ends but are not removed, so the list can hold destroyed sources; Unity reports those as
    /// equal to null.
    /// </summary>
    private List<AudioSource> _AudioSources = new List<AudioSource>();
    public string AudioPath = string.Empty;
    /// <summary>
    /// Global volume on a 0–100 scale. Each play multiplies it by 0.01, so 100 gives
    /// AudioSource.volume 1.0 and 50 gives 0.5.
    /// </summary>
    public static int Volume = 100;

    /// <summary>
    /// Returns the instance already in the scene if there is one. Otherwise it creates a GameObject
    /// named "Audio Manager", adds the component by its type name and looks it up again.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (ms_Instance == null)
            {
                ms_Instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                if (ms_Instance == null)
                {
                    GameObject initObject = new GameObject();
                    initObject.AddComponent("AudioManager");
                    initObject.name = "Audio Manager";
                    ms_Instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                }
            }
            return ms_Instance;
        }
    }

    /// <summary>
    /// Sets the Resources folder prefix used by every later Load, and loads everything under it up
    /// front.
    /// </summary>
    public void Init(string pAudioPath)
    {
        this.AudioPath = pAudioPath;
        Resources.LoadAll(this.AudioPath);
    }

    /// <summary>
    /// Each call adds a new AudioSource to this GameObject, so several sounds can overlap. The clip
    /// path is AudioPath + pName. An unknown name logs an error, removes the empty source and
    /// returns null.
    /// </summary>
    public AudioSource PlaySound(string pName)
    {
        AudioSource source = base.gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load(this.AudioPath + pName) as AudioClip;
        if (source.clip == null)
        {
            Debug.LogError("Invalid audio name: " + this.AudioPath + pName);
            UnityEngine.Object.Destroy(source);
            return null;
        }
        source.volume = Volume * 0.01f;
        source.Play();
        // Schedules the component for destruction once the clip has played through at normal
        // pitch.
        UnityEngine.Object.Destroy(source, source.clip.length);
        this._AudioSources.Add(source);
        return source;
    }

    /// <summary>
    /// Pitch changes how long playback takes, so the destroy delay is the clip length divided by
    /// the pitch. For example, a 3 s clip at pitch 1.5 is removed after 2 s.
    /// </summary>
    public AudioSource PlaySound(string pName, float pPitch)
    {
        AudioSource source = base.gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load(this.AudioPath + pName) as AudioClip;
        if (source.clip == null)
        {
            Debug.LogError("Invalid audio name: " + this.AudioPath + pName);
            UnityEngine.Object.Destroy(source);
            return null;
        }
        source.volume = Volume * 0.01f;
        source.pitch = pPitch;
        source.Play();
        UnityEngine.Object.Destroy(source, source.clip.length / pPitch);
        this._AudioSources.Add(source);
        return source;
    }

    /// <summary>
    /// Takes a per-call volume on the same 0–100 scale instead of the static Volume.
    /// </summary>
    public AudioSource PlaySound(string pName, float pPitch, int pVolume)
    {
        AudioSource source = base.gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load(this.AudioPath + pName) as AudioClip;
        if (source.clip == null)
        {
            Debug.LogError("Invalid audio name: " + this.AudioPath + pName);
            UnityEngine.Object.Destroy(source);
            return null;
        }
        source.pitch = pPitch;
        source.volume = pVolume * 0.01f;
        source.Play();
        UnityEngine.Object.Destroy(source, source.clip.length / pPitch);
        this._AudioSources.Add(source);
        return source;
    }

    /// <summary>
    /// A looping source gets no timed Destroy. It keeps playing until StopSound or StopAllSounds
    /// stops or destroys it.
    /// </summary>
    public AudioSource PlaySoundLoop(string pName)
    {
        AudioSource source = base.gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load(this.AudioPath + pName) as AudioClip;
        if (source.clip == null)
        {
            Debug.LogError("Invalid audio name: " + this.AudioPath + pName);
            UnityEngine.Object.Destroy(source);
            return null;
        }
        source.volume = Volume * 0.01f;
        source.loop = true;
        source.Play();
        this._AudioSources.Add(source);
        return source;
    }

    /// <summary>
    /// Each semitone multiplies the pitch by about 1.05946. An offset of 12 gives a pitch of about
    /// 2.0, so a 4 s clip plays in about 2 s and is destroyed then. An offset of -12 gives about
    /// 0.5.
    /// </summary>
    public AudioSource PlaySoundWithSemitoneOffset(string pName, int pSemitoneOffset)
    {
        AudioSource source = base.gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load(this.AudioPath + pName) as AudioClip;
        if (source.clip == null)
        {
            Debug.LogError("Invalid audio name: " + this.AudioPath + pName);
            UnityEngine.Object.Destroy(source);
            return null;
        }
        source.volume = Volume * 0.01f;
        float pitch = Mathf.Pow(1.05946f, pSemitoneOffset);
        source.pitch = pitch;
        source.Play();
        UnityEngine.Object.Destroy(source, source.clip.length / pitch);
        this._AudioSources.Add(source);
        return source;
    }

    /// <summary>
    /// Returns at once. A coroutine on this component waits pSeconds and then calls the
    /// single-argument PlaySound, so the returned source is not available to the caller.
    /// </summary>
    public void PlaySoundWithDelay(string pName, float pSeconds)
    {
        base.StartCoroutine(this.DelayedPlaySound(pName, pSeconds));
    }

    private IEnumerator DelayedPlaySound(string pName, float pSeconds)
    {
        yield return new WaitForSeconds(pSeconds);
        this.PlaySound(pName);
    }

    /// <summary>
    /// Matches sounds by clip asset name, not by the path passed to PlaySound. Only sources that
    /// are still alive and playing are checked. Each match is stopped and destroyed but left in
    /// _AudioSources.
    /// </summary>
    public void StopSound(string name)
    {
        List<AudioSource> list = this._AudioSources.FindAll(delegate (AudioSource source) {
            // Destroyed sources compare equal to null. This check skips them before isPlaying is
            // read.
            if (source == null)
            {
                return false;
            }
            return source.isPlaying;
        });
        foreach (AudioSource current in list)
        {
            if (current.clip.name == name)
            {
                current.Stop();
                UnityEngine.Object.Destroy(current);
            }
        }
    }

    /// <summary>
    /// Mutes every playing source whose clip name matches. The sources keep playing and their
    /// scheduled destruction is unchanged.
    /// </summary>
    public void MuteSound(string name)
    {
        List<AudioSource> list = this._AudioSources.FindAll(delegate (AudioSource source) {
            return source != null && source.isPlaying;
        });
        foreach (AudioSource current in list)
        {
            if (current.clip.name == name)
            {
                current.mute = true;
            }
        }
    }

    /// <summary>
    /// Reverses MuteSound for playing sources whose clip name matches.
    /// </summary>
    public void UnmuteSound(string name)
    {
        List<AudioSource> list = this._AudioSources.FindAll(delegate (AudioSource source) {
            return source != null && source.isPlaying;
        });
        foreach (AudioSource current in list)
        {
            if (current.clip.name == name)
            {
                current.mute = false;
            }
        }
    }

    /// <summary>
    /// FindAll returns a separate list. Iterating that copy is what allows items to be removed from
    /// _AudioSources inside the loop. Sources that have stopped playing are left in the list.
    /// </summary>
    public void StopAllSounds()
    {
        List<AudioSource> list = this._AudioSources.FindAll(delegate (AudioSource source) {
            return source != null && source.isPlaying;
        });
        foreach (AudioSource item in list)
        {
            this._AudioSources.Remove(item);
            UnityEngine.Object.Destroy(item);
        }
    }
}

public class CloverPurchases : MonoBehaviour
{
    /// <summary>
    /// Cached instance, resolved the same way as AudioManager's. _Initialized is static, so
    /// IAP.init runs once per process rather than once per instance.
    /// </summary>
    private static CloverPurchases ms_Instance;
    private static bool _Initialized = false;
    private static bool _BypassPurchases = false;
    /// <summary>
    /// Product IDs. Index 0 is the non-consumable that PurchaseNonConsumable checks for; the coin
    /// SKUs are the ones PurchaseConsumable handles.
    /// </summary>
    public static readonly string[] SKUS = new string[] { "full_version", "coins_1m", "coins_2m", "coins_5m" };

    /// <summary>
    /// Finds or creates the component, then calls InitializeIAPs on any access that finds
    /// _Initialized still false, before returning.
    /// </summary>
    public static CloverPurchases Instance
    {
        get
        {
            if (ms_Instance == null)
            {
                ms_Instance = FindObjectOfType(typeof(CloverPurchases)) as CloverPurchases;
                if (ms_Instance == null)
                {
                    GameObject initObject = new GameObject();
                    initObject.AddComponent("CloverPurchases");
                    initObject.name = "CloverPurchases";
                    ms_Instance = FindObjectOfType(typeof(CloverPurchases)) as CloverPurchases;
                }
            }
            if (!_Initialized)
            {
                InitializeIAPs();
            }
            return ms_Instance;
        }
    }

    /// <summary>
    /// Calls IAP.init with a key string and marks the store as initialized.
    /// </summary>
    private static void InitializeIAPs()
    {
        string publicKey = "your public key from the Android developer portal here";
        publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
        IAP.init(publicKey);
        _Initialized = true;
    }

    /// <summary>
    /// Only the Android SKU is passed to the store. On success, each coin SKU plays the purchase
    /// sound and adds its fixed hex amount to the saved coin total. If nothing is saved yet, the
    /// total starts from BombManager._DefaultCoins.
    /// </summary>
    public void PurchaseConsumable(string pAndroidSKU, string pIOSId)
    {
        string productId = pAndroidSKU;
        productId = pAndroidSKU;
        IAP.purchaseConsumableProduct(productId, (didSucceed, error) => {
            Debug.Log("purchasing product " + productId + " result: " + didSucceed);
            if (didSucceed)
            {
                if (productId == "coins_1m")
                {
                    AudioManager.Instance.PlaySound("purchase");
                    PlayerPrefs.SetInt("BRIBEBEX_BB_COINS_COUNTER", PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", BombManager._DefaultCoins) + 0xf4240);
                }
                else if (productId == "coins_2m")
                {
                    AudioManager.Instance.PlaySound("purchase");
                    PlayerPrefs.SetInt("BRIBEBEX_BB_COINS_COUNTER", PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", BombManager._DefaultCoins) + 0x1e8480);
                }
                else if (productId == "coins_5m")
                {
                    AudioManager.Instance.PlaySound("purchase");
                    PlayerPrefs.SetInt("BRIBEBEX_BB_COINS_COUNTER", PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", BombManager._DefaultCoins) + 0x4c4b40);
                }
                // Runs for any successful purchase, even one that matched no coin SKU. The
                // BombManager display is refreshed only if one exists in the scene, while the
                // MainMenu display is always refreshed and its get-more-coins panel is hidden.
                BombManager manager = FindObjectOfType<BombManager>();
                if (manager != null)
                {
                    manager._CoinDisplay._Text = "@" + PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", BombManager._DefaultCoins);
                }
                MainMenu.Instance._CoinDisplay._Text = "@" + PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", BombManager._DefaultCoins);
                MainMenu.Instance._GetMoreCoinsContainer.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Calls RestoreCompletedTransactions first. Only a successful purchase of SKUS[0] saves the
    /// full-version flag, logs an analytics screen if GoogleAnalytics is present, and reloads scene
    /// 0.
    /// </summary>
    public void PurchaseNonConsumable(string pAndroidSKU, string pIOSId)
    {
        this.RestoreCompletedTransactions();
        string productId = pAndroidSKU;
        productId = pAndroidSKU;
        IAP.purchaseNonconsumableProduct(productId, (didSucceed, error) => {
            Debug.Log("purchasing unconsumable product " + productId + " result: " + didSucceed);
            if (didSucceed && (pAndroidSKU == SKUS[0]))
            {
                PlayerPrefs.SetInt("BRIBEBEX_BB_FULL", 1);
                if (GoogleAnalytics.instance)
                {
                    GoogleAnalytics.instance.LogScreen("BB - CONFIRM BB PURCHASE");
                }
                Application.LoadLevel(0);
            }
        });
    }

    /// <summary>
    /// Wraps a single SKU in an array and uses the array overload.
    /// </summary>
    public void RequestProductData(string pAndroidSKU, out List<IAPProduct> pList)
    {
        this.RequestProductData(new string[] { pAndroidSKU }, out pList);
    }

    /// <summary>
    /// In bypass mode pList gets one hard-coded full_version product right away. Otherwise pList is
    /// assigned an empty list immediately, and non-null products are added to that same list
    /// whenever the store callback runs.
    /// </summary>
    public void RequestProductData(string[] pAndroidSKUs, out List<IAPProduct> pList)
    {
        if (_BypassPurchases)
        {
            List<IAPProduct> list = new List<IAPProduct>();
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("currencyCode", "EUR");
            data.Add("Full Version", "Unlock The Full Version of Benny Blast");
            data.Add("description", "fake_description");
            data.Add("productId", "full_version");
            data.Add("price", "0,89");
            IAPProduct item = new IAPProduct(new GoogleSkuInfo(data));
            list.Add(item);
            pList = list;
        }
        else
        {
            List<IAPProduct> resultList = new List<IAPProduct>();
            // The same SKU array is passed for both arguments, which this wrapper names as Android
            // and iOS identifiers.
            IAP.requestProductData(pAndroidSKUs, pAndroidSKUs, productList => {
                Debug.Log("Product list received");
                Debug.Log(productList);
                if (productList != null)
                {
                    Debug.Log("count = " + productList.Count);
                    if (productList.Count > 0)
                    {
                        foreach (IAPProduct p in productList)
                        {
                            if (p != null)
                            {
                                resultList.Add(p);
                            }
                        }
                        Debug.Log("********18**********");
                    }
                }
                Prime31.Utils.logObject(productList);
            });
            pList = resultList;
        }
    }

    /// <summary>
    /// Only writes a log line. The store is not contacted here.
    /// </summary>
    public void RestoreCompletedTransactions()
    {
        Debug.Log("Restore completed transactions log");
    }
}

/// <summary>
/// Pins this object to a point given as a fraction of the screen, with separate anchor and offset
/// values for landscape and portrait. The local X or Y position can then be overridden.
/// </summary>
public class GUIAspectHelper : MonoBehaviour
{
    public bool _UpdateRealtime;
    public Vector2 offsetLandscape = Vector2.zero;
    public Vector2 screenposLandscape = Vector2.zero;
    public Vector2 offsetPortrait = Vector2.zero;
    public Vector2 screenposPortrait = Vector2.zero;
    public Camera _GUICamera;
    /// <summary>
    /// Distance along z from the GUI camera to this object. It is used as the depth for
    /// ScreenToWorldPoint so the result keeps the object's depth.
    /// </summary>
    private float _ZOffset;
    private bool _Initialized;
    public bool _OverrideLocalXPos;
    public bool _OverrideLocalYPos;
    public Vector2 _OverrideLocalPos;
    private bool _Landscape = true;

    /// <summary>
    /// Falls back to Camera.main when no camera is assigned. The depth offset is measured only
    /// once, so if the camera or object moves along z later, positions use the old depth.
    /// </summary>
    private void Initialize()
    {
        if (!this._Initialized)
        {
            if (this._GUICamera == null)
            {
                this._GUICamera = Camera.main;
            }
            this._ZOffset = base.transform.position.z - this._GUICamera.transform.position.z;
            this._Initialized = true;
        }
    }

    private void Start()
    {
        this.Initialize();
        this.UpdatePosition(this._Landscape);
    }

    /// <summary>
    /// When not updating in real time, the component disables itself on its first Update, so only
    /// the position set in Start remains.
    /// </summary>
    private void Update()
    {
        if (!this._UpdateRealtime)
        {
            base.enabled = false;
        }
        else
        {
            this.UpdatePosition(this._Landscape);
        }
    }

    /// <summary>
    /// Called before Initialize, it only records the orientation and initializes without moving
    /// anything; Start then positions the object. The screen point is (Screen.width × anchor.x,
    /// Screen.height × anchor.y); for example, anchor (1, 0) on a 1024×768 screen maps to pixel
    /// (1024, 0), the bottom-right corner.
    /// </summary>
    public void UpdatePosition(bool pLandscape)
    {
        if (this._Initialized)
        {
            this._Landscape = pLandscape;
            if (pLandscape)
            {
                // A camera with a partial viewport would map screen pixels into that viewport
                // only. The rect is set to full screen for the conversion and restored afterwards,
                // so the anchor is measured against the whole screen.
                if (this._GUICamera.rect != new Rect(0f, 0f, 1f, 1f))
                {
                    Rect rect = this._GUICamera.rect;
                    this._GUICamera.rect = new Rect(0f, 0f, 1f, 1f);
                    Vector3 worldPoint = this._GUICamera.ScreenToWorldPoint(new Vector3(Screen.width * this.screenposLandscape.x, Screen.height * this.screenposLandscape.y, this._ZOffset));
                    // The offset is added in world units after the conversion, and the z of the
                    // converted point is kept.
                    base.transform.position = worldPoint + new Vector3(this.offsetLandscape.x, this.offsetLandscape.y, 0f);
                    this._GUICamera.rect = rect;
                }
                else
                {
                    Vector3 worldPoint = this._GUICamera.ScreenToWorldPoint(new Vector3(Screen.width * this.screenposLandscape.x, Screen.height * this.screenposLandscape.y, this._ZOffset));
                    base.transform.position = worldPoint + new Vector3(this.offsetLandscape.x, this.offsetLandscape.y, 0f);
                }
                // The overrides are applied to localPosition after the world position is set, so
                // they replace that axis relative to the parent.
                if (this._OverrideLocalXPos)
                {
                    Vector3 localPosition = base.transform.localPosition;
                    localPosition.x = this._OverrideLocalPos.x;
                    base.transform.localPosition = localPosition;
                }
                if (this._OverrideLocalYPos)
                {
                    Vector3 localPosition = base.transform.localPosition;
                    localPosition.y = this._OverrideLocalPos.y;
                    base.transform.localPosition = localPosition;
                }
            }
            else
            {
                // Same steps as the landscape branch, using the portrait anchor and offset.
                if (this._GUICamera.rect != new Rect(0f, 0f, 1f, 1f))
                {
                    Rect rect = this._GUICamera.rect;
                    this._GUICamera.rect = new Rect(0f, 0f, 1f, 1f);
                    Vector3 worldPoint = this._GUICamera.ScreenToWorldPoint(new Vector3(Screen.width * this.screenposPortrait.x, Screen.height * this.screenposPortrait.y, this._ZOffset));
                    base.transform.position = worldPoint + new Vector3(this.offsetPortrait.x, this.offsetPortrait.y, 0f);
                    this._GUICamera.rect = rect;
                }
                else
                {
                    Vector3 worldPoint = this._GUICamera.ScreenToWorldPoint(new Vector3(Screen.width * this.screenposPortrait.x, Screen.height * this.screenposPortrait.y, this._ZOffset));
                    base.transform.position = worldPoint + new Vector3(this.offsetPortrait.x, this.offsetPortrait.y, 0f);
                }
                if (this._OverrideLocalXPos)
                {
                    Vector3 localPosition = base.transform.localPosition;
                    localPosition.x = this._OverrideLocalPos.x;
                    base.transform.localPosition = localPosition;
                }
                if (this._OverrideLocalYPos)
                {
                    Vector3 localPosition = base.transform.localPosition;
                    localPosition.y = this._OverrideLocalPos.y;
                    base.transform.localPosition = localPosition;
                }
            }
        }
        else
        {
            this._Landscape = pLandscape;
            this.Initialize();
        }
    }
}

/// <summary>
/// Rewrites the vertex positions of a nine-slice mesh so each border strip covers _BorderSize in
/// units after scaling, whatever the object's scale.
/// </summary>
public class GUIScaleHelper : MonoBehaviour
{
    public float _BorderSize = 0.2f;
    private MeshFilter _MeshFilter;
    private float _PrevBorderSize;
    public bool updateRealtime;

    private void Start()
    {
        this._MeshFilter = base.GetComponent<MeshFilter>();
        this.UpdateMesh();
    }

    public void UpdateMesh()
    {
        // The 16 vertices form a 4×4 grid over the unit quad, row by row from top (y 0.5) to
        // bottom and left to right. The inner lines sit _BorderSize / scale in from each edge. For
        // example, with scale x 4 and border 0.2 the inner x lines are at ±0.45, which scales to a
        // 0.2-wide strip. Only positions change; the mesh's other data is left as it is.
        Vector3[] vertices = new Vector3[] { 
            new Vector3(-0.5f, 0.5f, 0f),
            new Vector3(-0.5f + (this._BorderSize / base.transform.localScale.x), 0.5f, 0f),
            new Vector3(0.5f - (this._BorderSize / base.transform.localScale.x), 0.5f, 0f),
            new Vector3(0.5f, 0.5f, 0f),
            new Vector3(-0.5f, 0.5f - (this._BorderSize / base.transform.localScale.y), 0f),
            new Vector3(-0.5f + (this._BorderSize / base.transform.localScale.x), 0.5f - (this._BorderSize / base.transform.localScale.y), 0f),
            new Vector3(0.5f - (this._BorderSize / base.transform.localScale.x), 0.5f - (this._BorderSize / base.transform.localScale.y), 0f),
            new Vector3(0.5f, 0.5f - (this._BorderSize / base.transform.localScale.y), 0f),
            new Vector3(-0.5f, -0.5f + (this._BorderSize / base.transform.localScale.y), 0f),
            new Vector3(-0.5f + (this._BorderSize / base.transform.localScale.x), -0.5f + (this._BorderSize / base.transform.localScale.y), 0f),
            new Vector3(0.5f - (this._BorderSize / base.transform.localScale.x), -0.5f + (this._BorderSize / base.transform.localScale.y), 0f),
            new Vector3(0.5f, -0.5f + (this._BorderSize / base.transform.localScale.y), 0f),
            new Vector3(-0.5f, -0.5f, 0f),
            new Vector3(-0.5f + (this._BorderSize / base.transform.localScale.x), -0.5f, 0f),
            new Vector3(0.5f - (this._BorderSize / base.transform.localScale.x), -0.5f, 0f),
            new Vector3(0.5f, -0.5f, 0f)
        };
        // In play mode .mesh gives this object its own copy of the mesh. Outside play mode
        // sharedMesh is edited directly, which changes the asset shared by every user of that
        // mesh.
        if (Application.isPlaying)
        {
            this._MeshFilter.mesh.vertices = vertices;
        }
        else
        {
            this._MeshFilter.sharedMesh.vertices = vertices;
        }
    }
}
