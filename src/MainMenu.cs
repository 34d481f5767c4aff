/*
 * The menu. It signs the player in, shows the coin balance, asks the store for its products, and
 * starts a round in the mode whose button is clicked. At Start it sets the time scale back to 1,
 * which a round left while paused or slowed down would otherwise keep. It stands in both levels, since a round opens
 * its get-more-coins panel (a button for each coin pack) and its no-more-bombs panel (a button for
 * the full version).
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {
	static MainMenu ms_Instance;
	
	public static bool SOCIAL_CONNECTED;
	
	public MyDynamicFont _CoinDisplay;
	
	public GameObject _GetMoreCoinsContainer;
	public GameObjectButton _Coins1mButton;
	public GameObjectButton _Coins2mButton;
	public GameObjectButton _Coins5mButton;
	
	public GameObject _NoMoreBombsContainer;
	public GameObjectButton _FullVersionButton;
	
	public GameObjectButton _DropButton;
	public GameObjectButton _ClimbButton;
	public GameObjectButton _CheckpointButton;
	public GameObjectButton _TimeButton;
	
	private List<IAPProduct> _Products;
	
	void Start() {
		Time.timeScale = 1.0f;
		
		Social.localUser.Authenticate((bool success) => {
			SOCIAL_CONNECTED = success;
		});
		
		_CoinDisplay._Text = "@" + PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", BombManager._DefaultCoins).ToString();
		
		CloverPurchases.Instance.RequestProductData(CloverPurchases.SKUS, out _Products);
		
		_Coins1mButton.OnClicked += () => CloverPurchases.Instance.PurchaseConsumable("coins_1m", "coins_1m");
		_Coins2mButton.OnClicked += () => CloverPurchases.Instance.PurchaseConsumable("coins_2m", "coins_2m");
		_Coins5mButton.OnClicked += () => CloverPurchases.Instance.PurchaseConsumable("coins_5m", "coins_5m");
		_FullVersionButton.OnClicked += () => CloverPurchases.Instance.PurchaseNonConsumable(CloverPurchases.SKUS[0], CloverPurchases.SKUS[0]);
		
		_DropButton.OnClicked += () => StartRound(GameMode.DROP);
		_ClimbButton.OnClicked += () => StartRound(GameMode.CLIMB);
		_CheckpointButton.OnClicked += () => StartRound(GameMode.CHECKPOINT);
		_TimeButton.OnClicked += () => StartRound(GameMode.TIME);
	}
	
	void StartRound(GameMode pMode) {
		BombManager.GameMode = pMode;
		Application.LoadLevel(1);
	}
	
	public void ShowNoMoreBombs() {
		_NoMoreBombsContainer.SetActive(true);
	}
	
	public static MainMenu Instance {
		get {
			if (ms_Instance == null) {
				ms_Instance = FindObjectOfType(typeof(MainMenu)) as MainMenu;
				if (ms_Instance == null) {
					GameObject initObject = new GameObject();
					initObject.AddComponent("MainMenu");
					initObject.name = "MainMenu";
					ms_Instance = FindObjectOfType(typeof(MainMenu)) as MainMenu;
				}
			}
			return ms_Instance;
		}
	}
}
