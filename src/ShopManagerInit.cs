/*
 * Keeps the shop slider's labels and buttons in step with GlobalManager. Start caches the eight
 * slider items, six price labels, the buy buttons of items 5 to 7 and the bonus badges of items 1
 * to 6; Update then refreshes them every 0.25 s. Items 5 and 6 show a remaining time and lock
 * their buy button while double coins or double experience is active. Item 8 can be removed, which
 * shrinks the slider range.
 */
using UnityEngine;

public class ShopManagerInit : MonoBehaviour {

	private GlobalManager GlobalMgr;
	private Transform item1;
	private Transform item2;
	private Transform item3;
	private Transform item4;
	private Transform item5;
	private Transform item6;
	private Transform item7;
	private Transform item8;
	private tk2dTextMesh price1;
	private tk2dTextMesh price2;
	private tk2dTextMesh price3;
	private tk2dTextMesh price4;
	private tk2dTextMesh price5;
	private tk2dTextMesh price6;

	private Buttons button5;
	private Buttons button6;
	private Buttons watchButton;

	private GameObject plus1000_1;
	private GameObject plus1000_2;
	private GameObject plus1000_3;
	private GameObject plus1000_4;
	private GameObject plus1000_5;
	private GameObject plus1000_6;

	private float updateInterval;

	void Start () {

		GlobalMgr = GameObject.Find("GlobalManager").GetComponent<GlobalManager>();

		item1 = transform.transform.Find("slider/slider_item_1");
		item2 = transform.transform.Find("slider/slider_item_2");
		item3 = transform.transform.Find("slider/slider_item_3");
		item4 = transform.transform.Find("slider/slider_item_4");
		item5 = transform.transform.Find("slider/slider_item_5");
		item6 = transform.transform.Find("slider/slider_item_6");
		item7 = transform.transform.Find("slider/slider_item_7");
		item8 = transform.transform.Find("slider/slider_item_8");

		price1 = item1.Find("price").GetComponent<tk2dTextMesh>();
		price2 = item2.Find("price").GetComponent<tk2dTextMesh>();
		price3 = item3.Find("price").GetComponent<tk2dTextMesh>();
		price4 = item4.Find("price").GetComponent<tk2dTextMesh>();
		price5 = item5.Find("price").GetComponent<tk2dTextMesh>();
		price6 = item6.Find("price").GetComponent<tk2dTextMesh>();

		price1.text = GlobalMgr.shopPrices[0];
		price2.text = GlobalMgr.shopPrices[1];
		price3.text = GlobalMgr.shopPrices[2];
		price4.text = GlobalMgr.shopPrices[3];
		price5.text = GlobalMgr.shopPrices[4];
		price6.text = GlobalMgr.shopPrices[5];

		button5 = item5.Find("btn_slider_buy").GetComponent<Buttons>();
		button6 = item6.Find("btn_slider_buy").GetComponent<Buttons>();
		// Item 7's button is the video ad button; items 7 and 8 get no price label.
		watchButton = item7.Find("btn_slider_buy").GetComponent<Buttons>();

		plus1000_1 = item1.Find("plus1000").gameObject;
		plus1000_2 = item2.Find("plus1000").gameObject;
		plus1000_3 = item3.Find("plus1000").gameObject;
		plus1000_4 = item4.Find("plus1000").gameObject;
		plus1000_5 = item5.Find("plus1000").gameObject;
		plus1000_6 = item6.Find("plus1000").gameObject;

		// The bonus badges on items 1 to 6 all follow one flag.
		plus1000_1.SetActive(GlobalMgr.offerBonusCoinsActive);
		plus1000_2.SetActive(GlobalMgr.offerBonusCoinsActive);
		plus1000_3.SetActive(GlobalMgr.offerBonusCoinsActive);
		plus1000_4.SetActive(GlobalMgr.offerBonusCoinsActive);
		plus1000_5.SetActive(GlobalMgr.offerBonusCoinsActive);
		plus1000_6.SetActive(GlobalMgr.offerBonusCoinsActive);

		if (GlobalMgr.videoAdAvailable) {
			watchButton.enableButton();
		} else {
			watchButton.disableButton();
		}

	}

	public void checkTwitterItem () {
		// These lookups let the method be called before Start has set the fields.
		if (!GlobalMgr) {GlobalMgr = GameObject.Find("GlobalManager").GetComponent<GlobalManager>();}
		if (!item8) {item8 = transform.transform.Find("slider/slider_item_8");}

		// The activeSelf check stops the 195-unit slider shrink from being applied twice for the
		// same item.
		if (GlobalMgr.postedTwitter && item8.gameObject.activeSelf) {

			item8.gameObject.SetActive(false);

			// Shortens the slider's scroll limit by 195 units to match the removed item.
			transform.Find("slider_hit").GetComponent<Slider>().maxY -= 195f;

		}
	}

	public void hideTwitterItem () {
		
		item8.gameObject.SetActive(false);

		transform.Find("slider_hit").GetComponent<Slider>().maxY -= 195f;

		// Also scrolls the list to its bottom after the limit shrinks.
		transform.Find("slider_hit").GetComponent<Slider>().slideToBottom();

	}

	void Update () {

		updateInterval += Time.deltaTime;

		// Refreshes four times a second instead of every frame.
		if (updateInterval >= 0.25f) {

			updateInterval = 0;

			price1.text = GlobalMgr.shopPrices[0];
			price2.text = GlobalMgr.shopPrices[1];
			price3.text = GlobalMgr.shopPrices[2];
			price4.text = GlobalMgr.shopPrices[3];

			if (!GlobalMgr.doubleCoinsActive) {

				price5.text = GlobalMgr.shopPrices[4];

				// Buttons change state only on a transition, checked through _enabled, so
				// enableButton and disableButton are not called on every refresh.
				if (!button5._enabled) {
					button5.enableButton();
				}

			} else {

				// While the boost is active, the price label shows GlobalMgr.doubleCoinsLeftTime
				// instead of a price.
				price5.text = GlobalMgr.doubleCoinsLeftTime;
				
				if (button5._enabled) {
					button5.disableButton();
				}

			}

			// Same pattern for item 6, driven by double experience.
			if (!GlobalMgr.doubleExpActive) {
				
				price6.text = GlobalMgr.shopPrices[5];
				
				if (!button6._enabled) {
					button6.enableButton();
				}
				
			} else {
				
				price6.text = GlobalMgr.doubleExpLeftTime;
				
				if (button6._enabled) {
					button6.disableButton();
				}
				
			}

			// Badges are re-applied on each refresh, so an offer that starts or ends shows within
			// 0.25 s.
			plus1000_1.SetActive(GlobalMgr.offerBonusCoinsActive);
			plus1000_2.SetActive(GlobalMgr.offerBonusCoinsActive);
			plus1000_3.SetActive(GlobalMgr.offerBonusCoinsActive);
			plus1000_4.SetActive(GlobalMgr.offerBonusCoinsActive);
			plus1000_5.SetActive(GlobalMgr.offerBonusCoinsActive);
			plus1000_6.SetActive(GlobalMgr.offerBonusCoinsActive);

			// The watch button follows videoAdAvailable, switching only when its state differs.
			if (GlobalMgr.videoAdAvailable && !watchButton._enabled) {
				watchButton.enableButton();
			}

			if (!GlobalMgr.videoAdAvailable && watchButton._enabled) {
				watchButton.disableButton();
			}

		}

	}

}
