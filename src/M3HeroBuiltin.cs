/*
 * Drives the hero training panel. It builds a star row, seven price options and four skill slots,
 * then fills them from the hero's static record and training record each time ToBuild runs. Init
 * must run once before ToBuild, because ToBuild reads the atlas, star sprites and price components
 * that Init creates. Training starts at the train button and passes a resource check before
 * HeroSData.ReqTrainHero is called; the acknowledgement deducts the chosen price and rebuilds the
 * panel. Save and cancel send ReqTrainConfirm with 1 or 0 and rebuild on reply. The panel slides
 * in and out horizontally through one shared TabSlider.
 */
using UnityEngine;
using System.Collections;

public class M3HeroBuiltin : MonoBehaviour
{
	/// <summary>
	/// Number of price options. It must equal IDs_price.Length, since InitTabPriceAni and ToBuild
	/// both use one option per entry of the same mTabPrices array.
	/// </summary>
	public const int price_item_count = 7;

  	public GameObject UpButton;
    public GameObject SaveButton;
	public GameObject cannoButton;
    public GameObject backButton;

	public UILabel heroNamedLabel;
    public UILabel heroDescLabel;

    public UISprite heroSIcon;

	public GameObject TbStars;

    private IconAtlasList mAtlas;
	private UILabel UpBtnLabel;
	private UILabel SaveBtnLabel;
	private UILabel cannoBtnLabel;

    public GameObject priceRoot;

    private int mHeroID;
	private UISprite[] sStar = new UISprite[5];
    /// <summary>
    /// Init and ToBuild work on indices 1 to 4 of this array.
    /// </summary>
    public M3AtbAni[] proSkill = new M3AtbAni[5];
    private TabSlider SSlider = new TabSlider();
    private M3PriceAni[] mTabPrices = new M3PriceAni[price_item_count];

    /// <summary>
    /// Price ids in display order. Ids 1 to 5 select one of the resource slots checked in
    /// IsMoreResource, while 11 and 12 are charged against gems.
    /// </summary>
    private static int[] IDs_price = new int[] {1, 2, 3, 4, 5, 11, 12};

    public int HeroID
    {
        get
        {
            return mHeroID;
        }
        set
        {
            mHeroID = value;
        }
    }
	
	/// <summary>
	/// Must run once before ToBuild or any button press. It builds the slider, atlas, labels, skill
	/// slots, button handlers, price options and stars, in that order.
	/// </summary>
	public void Init(){
		
		SSlider.Init(gameObject);
		
		InitTabAtlas();
		
		InitTabBiaoTi();
		
		//init skill
        for (int i = 1; i < 5; i++)
        {
            proSkill[i].Init();
            proSkill[i].InitAtbPopo();
        }
		InitGUIButtons();

        InitTabPriceAni();

        InitTabSStar();
	}
    private void InitTabSStar()
    {
        // If the prefab fails to load, sStar keeps null entries, which the later SetStar calls in
        // ToBuild would then read.
        GameObject tePrefab = M3CC_LABEL.LoadUI("preload/M3Star");

        if (tePrefab == null)
        {
            return;
        }

        Vector3 s5 = new Vector3(20f, 20f, 0f);

        for (int j = 0; j < 5; ++j)
        {
            GameObject obj = NGUITools.AddChild(TbStars, tePrefab);
            obj.name = "Star-" + j.ToString("D1");

            Transform t = obj.transform;
            t.localPosition = new Vector3(j * 15f, -1f, 0f);

            sStar[j] = obj.GetComponent<UISprite>();

            M3CC_LABEL.SetTeIconScale(sStar[j], s5);
        }
    }
	private void InitGUIButtons(){
        UIEventListener.Get(backButton).onClick = M3UI_onBackButtonHandler;

        UIEventListener.Get(UpButton).onClick = M3UI_onTrainButtonHandler;
        UIEventListener.Get(SaveButton).onClick = M3UI_onSaveButtonHandler;
		UIEventListener.Get(cannoButton).onClick = M3UI_onCannoButtonHandler;
    }

    private void InitTabPriceAni()
    {
        GameObject tePrefab = M3CC_LABEL.LoadUI("preload/M3PriceAni");

        if (tePrefab == null)
        {
            return;
        }

        float sLocUnitX = 72f + 6f;
        float sLocUnitY = -(49f - 4f);

        float[] sLocTranXs = new float[4] {
            -1.5f,
            -0.5f,
            0.5f,
            1.5f,
        };

        const int PER_SEG = 4;
        int C = IDs_price.Length;

        for (int i = 0; i < C; ++i)
        {
            GameObject obj = NGUITools.AddChild(priceRoot, tePrefab);
            obj.name = "M3PriceAni-" + IDs_price[i].ToString("D3");

            // Lays the options out four per row, centred on x = 0. For example, index 5 gives row
            // 1, column 1, so x = -0.5 * 78 = -39 and y = -45. Row 0 sits at x = -117, -39, 39 and
            // 117.
            int h_num = i / PER_SEG;
            int w_num = i % PER_SEG;

            Transform t = obj.transform;
            t.localPosition = new Vector3(sLocTranXs[w_num] * sLocUnitX, sLocUnitY * h_num, 0f);

            M3PriceAni s = obj.GetComponent<M3PriceAni>();

            s.AutoPriceID = IDs_price[i];
            s.InitChecked(priceRoot, i);
            s.Init();

            mTabPrices[i] = s;
        }
    }

    private static void SetAtbAniInst(M3AtbAni s, bool b)
    {
        GameObject go = s.gameObject;
        M3CC_LABEL.SetButtonIcon(go, b);
    }
	
	private void InitTabAtlas(){
		
		GameObject prefab = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
		
		if(prefab == null){
			return;
		}
		
		GameObject obj = NGUITools.AddChild(gameObject, prefab);
		
		mAtlas = obj.GetComponent<IconAtlasList>();
	}

	private void InitTabBiaoTi(){
		
		//Label
		UpBtnLabel = UpButton.GetComponentInChildren<UILabel>();
		M3CC_LABEL.SetTeLabelScale(UpBtnLabel, M3CC_LABEL.FONT_BUTTON);
		UpBtnLabel.text = mb.GetLangByTag("heroTrain");

        SaveBtnLabel = SaveButton.GetComponentInChildren<UILabel>();
		M3CC_LABEL.SetTeLabelScale(SaveBtnLabel, M3CC_LABEL.FONT_BUTTON);
		SaveBtnLabel.text = mb.GetLangByTag("heroSavePoint");
		
		cannoBtnLabel = cannoButton.GetComponentInChildren<UILabel>();
		M3CC_LABEL.SetTeLabelScale(cannoBtnLabel, M3CC_LABEL.FONT_BUTTON);
		cannoBtnLabel.text = mb.GetLangByTag("heroCancelPoint");
		
		M3CC_LABEL.SetTeLabelScale(heroNamedLabel, M3CC_LABEL.FONT_HEAD_003);
		
		M3CC_LABEL.SetTeLabelScale(heroDescLabel, M3CC_LABEL.FONT_FLEET_LOC);
	}

    public void ToBuild()
    {
        // Static appearance data. When the hero is absent, the name, icon, stars and description
        // keep whatever the last build left.
        if (mb_explore_sp.explore_hero_app_map.ContainsKey(mHeroID))
        {
			mb_explore_hero_app card = mb_explore_sp.explore_hero_app_map [mHeroID];
			
			//Icon sprite
			string szName = mb.GetLangByTag(card.szName);
			// NGUI colour markup wraps the localised name.
			heroNamedLabel.text = string.Format("[77D966]{0}[-]", szName);
			
			string szIconAddr = card.szIconAddr;
			mAtlas.SetSprite(heroSIcon, szIconAddr);
			
			//级别
			int nStars = card.nStars;
			M3HeroIcon.SetStar(ref sStar, nStars);
			
			//描述
			heroDescLabel.text = mb.GetLangByTag(card.szDesc);
		}
		
		//培训
		if(HeroSData.s_HeroSMap.ContainsKey(mHeroID)){
		    
			HeroSCard card2 = HeroSData.s_HeroSMap[mHeroID];
			
			int nSumOF = 1;
			
			// Skills 1 to 4 each go to the slot with the same index, since nSumOF starts at 1 and
			// steps along with i.
			for(int i = 1; i < 5; ++i){
			
				HeroSkill skill = card2.proSkill[i];

				//ProSkill
				SetAtbAniInst(proSkill[nSumOF], true);
				proSkill[nSumOF].ToBuild_pro_x1(i, card2);
				++nSumOF;

			}
			
			for(; nSumOF < 5; ++nSumOF){
				SetAtbAniInst(proSkill[nSumOF], false);
			}
			
			// The save and cancel buttons get true only when byConfirm3 is 1, and the train button
			// only when it is 0, so the two groups are never both passed true.
			M3CC_LABEL.SetButtonIcon(SaveButton, card2.byConfirm3 == 1);
			M3CC_LABEL.SetButtonIcon(cannoButton, card2.byConfirm3 == 1);

            M3CC_LABEL.SetButtonIcon(UpButton, card2.byConfirm3 == 0);
		
		}

        // The price options refresh on every build, whether or not the hero has a training record.
        for (int i = 0; i < price_item_count; ++i)
        {
            M3PriceAni s = mTabPrices[i];
            s.ToTrain_hero_pro();
        }

	}

    public void M3UI_DOInfeedTo()
    {
        NGUITools.SetActive(gameObject, true);

        float Dx = M3UI2DParent.MANUAL_WIDTH_n * 1f;

        M3CC_LABEL.SlideInfeedTo(SSlider, Dx);
    }
    public void M3UI_DOInfeedOut()
    {
        float Dx = M3UI2DParent.MANUAL_WIDTH_n * 1f;

        // The finish callback is registered before the slide starts, so the panel is deactivated
        // only after it has slid out.
        SSlider.SetOnFinished(InfeedOut_callback, true);
        M3CC_LABEL.SlideInfeedOut(SSlider, Dx);
    }
    private void InfeedOut_callback()
    {
        NGUITools.SetActive(gameObject, false);
    }
    /// <summary>
    /// Skips the animation: it sets the slide offset to one manual screen width and calls
    /// SetButtonIcon with false on the panel at once.
    /// </summary>
    public void M3UI_DOInfeedOut_now()
    {
        float Dx = M3UI2DParent.MANUAL_WIDTH_n * 1f;
        SSlider.slide2 = new Vector3(Dx, 0f, 0f);
        M3CC_LABEL.SetButtonIcon(gameObject, false);
    }
    /// <summary>
    /// Same as M3UI_DOInfeedOut_now, but waits until the end of the frame before calling
    /// SetButtonIcon.
    /// </summary>
    private IEnumerator DOInfeedOut_EndOfFrame()
    {
        float Dx = M3UI2DParent.MANUAL_WIDTH_n * 1f;
        SSlider.slide2 = new Vector3(Dx, 0f, 0f);

        yield return CoroutineTool.waitForEndOfFrame;

        M3CC_LABEL.SetButtonIcon(gameObject, false);
    }

    /// <summary>
    /// Returns whether the player holds at least the amount a price id costs. Ids 11 and 12 compare
    /// slot 0 (gems) with GetCmndef(66, 2f) or GetCmndef(67, 10f). Any other id compares
    /// GetCmndef(65, 10000f) with slot priceId; for example, id 3 checks nSilicon17.
    /// </summary>
    private bool IsMoreResource(int priceId)
    {
        int[] SResArray = new int[6] {
			(int) ChaID.sData.nGem13,
			(int) ChaID.sData.nMetal15,
			(int) ChaID.sData.nOil16,
			(int) ChaID.sData.nSilicon17,
			(int) ChaID.sData.nUranium18,
			(int) ChaID.sData.nGold14,
		};

        int resNum = 0;

        if (priceId == 11)
        {
            resNum = (int)xd_gameware.GetCmndef(66, 2f);
            return (resNum <= SResArray[0]);
        }
        else if (priceId == 12)
        {
            resNum = (int)xd_gameware.GetCmndef(67, 10f);
            return (resNum <= SResArray[0]);
        }

        resNum = (int)xd_gameware.GetCmndef(65, 10000f);

        return resNum <= SResArray[priceId];
    }

	private void M3UI_onTrainButtonHandler(GameObject go){
		
		M3CC_LABEL.PlayButtonSound();

        // GetPriceId falls back to id 1 when no option is checked.
        int price = GetPriceId();

        if (!IsMoreResource(price))
        {
            string szMesg = mb.GetLangByTag("resource limit");
            M3UIAck.GO_ack(szMesg, null);
            return;
        }

        // The acknowledgement handler is set before the request is sent, so the reply runs the
        // deduction for this call.
        HeroSData.onAckHeroTrainRst = M3UI_onAckHeroTrainRst_deduct;
		HeroSData.ReqTrainHero(HeroID, price);
		
	}
    /// <summary>
    /// Returns the AutoPriceID of the first checked option, in IDs_price order, or IDs_price[0]
    /// (which is 1) when none is checked.
    /// </summary>
    private int GetPriceId()
    {
        int byNum = IDs_price.Length;

         int priceId = IDs_price[0];

         for (int i = 0; i < byNum; ++i)
         {
             M3PriceAni s = mTabPrices[i];

             if (s.isChecked())
             {
                 priceId = s.AutoPriceID; break;
             }
         }
         return priceId;
    }
    /// <summary>
    /// Runs on the training acknowledgement: it rebuilds the panel, then deducts the cost locally.
    /// The price selection is read at reply time, so the deducted price follows whichever option is
    /// checked then.
    /// </summary>
    private void M3UI_onAckHeroTrainRst_deduct()
    {
        ToBuild();

        // Six-slot cost vector with only the paid slot set, using the same slot mapping and
        // amounts as IsMoreResource. For example, id 2 puts GetCmndef(65, 10000f) in slot 2.
        int[] sResArray = new int[6];
        int priceId = GetPriceId();

        if (priceId == 11)
        {
            sResArray[0] = (int) xd_gameware.GetCmndef(66, 2f);
        }
        else if (priceId == 12)
        {
            sResArray[0] = (int) xd_gameware.GetCmndef(67, 10f);
        }
        else
        {
            sResArray[priceId] = (int) xd_gameware.GetCmndef(65, 10000f);
        }

        M3GameTe.SafeDeduct_bygem(ref sResArray);

        // Gem-priced training also runs the daily gem-use acknowledgement.
        if (priceId == 11 || priceId == 12)
        {
            PropData.AckTryUseGemDaily_now();
        }

        // Data is refreshed after the deduction.
        M3GameTe.ForceUpdateData_now();
    }

    private void M3UI_onSaveButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        // Save sends confirm value 1 and cancel sends 0; both rebuild the panel on reply.
        HeroSData.onAckHeroConfirmRst = ToBuild;
        HeroSData.ReqTrainConfirm(HeroID, 1);
	}
	
	private void M3UI_onCannoButtonHandler(GameObject go){
		
		M3CC_LABEL.PlayButtonSound();
		
		HeroSData.onAckHeroConfirmRst = ToBuild;
		HeroSData.ReqTrainConfirm(HeroID, 0);
		
	}
	private void M3UI_onBackButtonHandler(GameObject go){

        M3CC_LABEL.PlayButtonSound();

        M3UICaptain s = M3UI2DParent.Find<M3UICaptain>();

        // Does nothing when the captain panel is missing or sits in the background.
        if (s == null || s.DepthInBackground)
            return;

        s.UpdateInfeedOut();
	}
}
