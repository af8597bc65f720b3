/*
 * Renders one row of the horde list and drives that row's join or apply button. A row is bound to
 * a horde by gid. Setting gid or calling ResetItem marks the row dirty, and LateUpdate then
 * rebuilds it from M3CC_HORDE at most once per frame, while ToBuild_now rebuilds it at once. While
 * the player has no horde, each built row registers itself in M3HordeList's fast map under the
 * horde ID, so the apply and cancel results can refresh that row through
 * M3HordeList.StatsUpdateSetHorde. HordeData.s_MyInviteMap, the map of pending applications,
 * decides the button's label and which request a click sends.
 */
using UnityEngine;
using System.Collections;

public class M3HordeItem : ScrollSurface
{
    public UILabel horde;
    public UILabel memberNum;
    public UILabel power;
    public UILabel leader;
    public GameObject operaButton;
    public GameObject joinButton;

    UISprite mBantor;
    HordeSignet mSignet;
    UILabel operateBtnLabel;
    UILabel joinBtnLabel;
    bool hasChanged;
    int mAutoItemID;
    int mDataType;

    /// <summary>
    /// Assigning an ID only stores it and raises the dirty flag; the texts change in the next
    /// LateUpdate, not here.
    /// </summary>
    override public int gid 
    {
        get
        {
            return mAutoItemID;
        }
        set
        {
            mAutoItemID = value;
            hasChanged = true;
        }
    }
    public override void ResetItem()
    {
        hasChanged = true;
    }
    /// <summary>
    /// Must run before the first build, because SetJoinButtonBiaoTi writes joinBtnLabel, which is
    /// looked up here. The join label's text is filled per horde later, and the operate button's
    /// click is wired by M3HordeList instead of here.
    /// </summary>
    public void Init()
    {
        mBantor = M3CC_LABEL.FindCall_imgX(gameObject, "sBiaoTi");

        M3CC_LABEL.SetTeLabelScale(horde, M3CC_LABEL.FONT_HEAD_002);
        M3CC_LABEL.SetTeLabelScale(leader, M3CC_LABEL.FONT_MEMO_004);
        M3CC_LABEL.SetTeLabelScale(memberNum, M3CC_LABEL.FONT_MEMO_004);
        M3CC_LABEL.SetTeLabelScale(power, M3CC_LABEL.FONT_MEMO_004);

        operateBtnLabel = M3CC_LABEL.FindCall_labelX(operaButton, "Label");
        operateBtnLabel.text = mb.GetLangByTag("alliance_list_check_info"); 
        M3CC_LABEL.SetTeLabelScale(operateBtnLabel, M3CC_LABEL.FONT_HEAD_004);

        joinBtnLabel = M3CC_LABEL.FindCall_labelX(joinButton, "Label");
        M3CC_LABEL.SetTeLabelScale(joinBtnLabel, M3CC_LABEL.FONT_HEAD_004);

        UIEventListener.Get(joinButton).onClick = M3UI_onJoinButtonHandler; 
    }
    public void SetDataType(int d)
    {
        mDataType = d;
    }
    public void SetBindAtlas(IconAtlasList atlas)
    {
        mSignet = GetComponent<HordeSignet>();
        if (mSignet == null)
        {
            return;
        }
        mSignet.SetSAtlas(atlas);
        mSignet.Init();
    }
    void M3UI_onAckHordeJoinRst()
    {
        M3UIJoin.BeJoinFromHorde();
        M3UIHorde.SetFirstUpdateMyHordeFalse();
        M3UI2DParent.DestroyFrame<M3HordeSmp>();
    }
    /// <summary>
    /// Runs after an application (op 4) is answered. A local entry is added to s_MyInviteMap so the
    /// button now offers cancel and the five-application limit counts this horde; an entry already
    /// present is left as is.
    /// </summary>
    void M3UI_onAckHordeApplyRst()
    {
        HordeSCard c = M3CC_HORDE.GetHorde(mAutoItemID);
        if(c==null)
        {
            return;
        }
        string str1 = mb.GetLangByTag("alliance_scene_join_tip");
        string str = string.Format(str1,c.name);
        M3UIAck.GO_ack(str);

        if (!HordeData.s_MyInviteMap.ContainsKey(c.qwHordeID1))
        {
            HordeReqSCard card = new HordeReqSCard();
            card.byType4 = 1;
            card.name = c.name;
            card.qwID1 = c.qwHordeID1;
            HordeData.s_MyInviteMap.Add(card.qwID1, card);
            M3HordeList.StatsUpdateSetHorde(card.qwID1);
        }
        SetJoinButtonBiaoTi(c);
    }
    /// <summary>
    /// Mirrors the apply result: removes the pending entry if there is one, so the row's label goes
    /// back to apply.
    /// </summary>
    void M3UI_onAckHordeApplyCancelRst()
    {

        HordeSCard c = M3CC_HORDE.GetHorde(mAutoItemID);
        if (c == null)
        {
            return;
        }
        string str = mb.GetLangByTag("alliance_list_cancel_apply_success" );
        M3UIAck.GO_ack(str);
        if (HordeData.s_MyInviteMap.ContainsKey(c.qwHordeID1))
        {
            HordeData.s_MyInviteMap.Remove(c.qwHordeID1);
            M3HordeList.StatsUpdateSetHorde(c.qwHordeID1);
        }
        SetJoinButtonBiaoTi(c);
    }
    /// <summary>
    /// Picks the request from the horde's state. An open horde (byOpen 1) is joined with op 27. For
    /// a closed horde, a pending application is cancelled with op 5; otherwise a new one is sent
    /// with op 4. Each branch first sets the matching result method. Example: with five pending
    /// applications and a new closed horde, Count is 5 &gt;= 5, so only the limit message is shown
    /// and nothing is sent.
    /// </summary>
    void M3UI_onJoinButtonHandler(GameObject go)
    {
        HordeSCard c = M3CC_HORDE.GetHorde(mAutoItemID);
        if (c == null)
        {
            return;
        }
        int byOp5 = 27;
        if(c.byOpen==1)
        {
           HordeData.SetOnHordeOperateRst(M3UI_onAckHordeJoinRst);
			HordeData.ReqOpHordeApply(byOp5, c.qwHordeID1);
		}
		else
		{
			if(HordeData.s_MyInviteMap.ContainsKey(c.qwHordeID1))
			{
				byOp5 = 5;
				HordeData.SetOnHordeOperateRst(M3UI_onAckHordeApplyCancelRst);
			}
			else
			{
				if(HordeData.s_MyInviteMap.Count>=5)
				{
					string str = mb.GetLangByTag("you can appcation five alliance" );
					M3CC_LABEL.SimpConfirmOkOnly(str);
                    return;
                }
                else
                {
                    byOp5 = 4;
                    HordeData.SetOnHordeOperateRst(M3UI_onAckHordeApplyRst);
                }
			}
			HordeData.ReqOpHordeApply(byOp5,c.qwHordeID1);
		}
 	}
    /// <summary>
    /// Open hordes get a green button. Closed ones get a blue button, labelled cancel or apply by
    /// whether s_MyInviteMap holds this horde's ID.
    /// </summary>
    void SetJoinButtonBiaoTi(HordeSCard c)
    {
        if(c.byOpen==1)
        {
            M3CC_LABEL.SetImageButtonSprite(joinButton, "BtnGreenSmall");
            joinBtnLabel.text = mb.GetLangByTag("alliance_info_join" );
        }
        else
        {
            M3CC_LABEL.SetImageButtonSprite(joinButton, "BtnBlueSmall");
            if (HordeData.s_MyInviteMap.ContainsKey(c.qwHordeID1))
            {
                joinBtnLabel.text = mb.GetLangByTag("alliance_info_cancel_apply");
            }
            else
            { 
                joinBtnLabel.text = mb.GetLangByTag("alliance_info_apply");
            }
 		}
    }
    void ToBuild(HordeSCard sc)
    {
        horde.text = string.Format("[{0}] {1}", sc.nick, sc.name);

        string leftword = mb.GetLangByTag( "alliance_scene_alliance_num_title");
        memberNum.text = string.Format("{0}: {1}", leftword, sc.byNum4);

        leftword = mb.GetLangByTag("alliance_list_scene_power");
        string temp = Currency.get_dot_2(sc.Power5);
        power.text = string.Format("{0}: {1}", leftword, temp);

        M3CC_LABEL.SetTeLabelInst(leader, false);

        //----Bind UI Controls
        HordeSignetShortcut.SetSignetX(mSignet, sc.nick, sc.byIconColor, sc.byIconShape, sc.byIconPat);
        if (mBantor != null)
        {
            // Alpha is forced to 1 so the title tint is opaque whatever alpha the palette entry
            // carries.
            Color c = (Color)HordeSignet.snIconColor[sc.byIconColor];
            c.a = 1.0f;
            mBantor.color = c;
        }
        //---- Push into Fastmap
        if (ChaID.sData.qwHordeID91 == 0)
        {
            M3CC_LABEL.SetButtonIcon(joinButton, true);

            SetJoinButtonBiaoTi(sc);

            Hashtable hash_map = M3HordeList.GetFastMap();
            if (hash_map.ContainsKey(sc.qwHordeID1))
            {
                hash_map[sc.qwHordeID1] = this;
            }
            else
            {
                hash_map.Add(sc.qwHordeID1, this);
            }
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(joinButton, false);
        }
    }
    /// <summary>
    /// The flag is cleared before the lookup, so if the horde is missing the row keeps its old
    /// content until gid is set or ResetItem is called again.
    /// </summary>
    void LateUpdate()
    {
        if (!hasChanged)
        {
            return;
        }
        hasChanged = false;
        HordeSCard sc = M3CC_HORDE.GetHorde(mAutoItemID);
        if (sc == null)
        {
            return;
        }
        ToBuild(sc);
    }
    public void ToBuild_now()
    {
        HordeSCard sc = M3CC_HORDE.GetHorde(mAutoItemID);
        if (sc == null)
        {
            return;
        }
        ToBuild(sc);
    }
}
