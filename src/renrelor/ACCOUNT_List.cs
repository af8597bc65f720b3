using System;
using System.Collections.Generic;
using UnityEngine;

namespace renrelor
{
	/// <summary>
	/// The accounts logged in on this device (login.m_acct), newest first, one row each; the one
	/// typed in the account screen is marked. A tap on a row puts that account and its password
	/// into the account screen (ACCOUNT_Select) and closes the list.
	/// </summary>
	public class ACCOUNT_List : M3UI2DFrame
	{
		public UILabel		biaoTi;
		public GameObject	closeButton;
		
		//! Rows go under TbRoot, kRowDY apart; each is a copy of rowPrefab.
		public GameObject	TbRoot;
		public UILabel		rowPrefab;
		//! Marks the row of the account typed.
		public GameObject	curMark;
		
		//! The box that scales, and the mask behind it that fades.
		public GameObject	GE;
		public GameObject	MaskGE;
		
		const float			kRowDY		= 56f;
		
		TabScaler			SScaler		= new TabScaler();
		List<GameObject>	STabRows	= new List<GameObject>();
		
		void	Awake()		{	Init();		}
		
		void	Init()
		{
			M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
			biaoTi.text = M3Glu.GetLangByTag("account");
			
			UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI;
			
			// The model row is only copied.
			M3CC_LABEL.SetTeLabelInst(rowPrefab, false);
			
			SScaler.Init(GE);
			SFader_s.Init(MaskGE);
		}
		
		/// <summary>
		/// One row per account remembered; acc (the account typed) gets the mark, which hides when
		/// it is none of them.
		/// </summary>
		public void	Build(String acc)
		{
			int count = login.m_acct.Count;
			
			while (STabRows.Count < count)
			{
				GameObject row = NGUITools.AddChild(TbRoot, rowPrefab.gameObject);
				row.name = string.Format("Acct-{0:D2}", STabRows.Count);
				UIEventListener.Get(row).onClick = M3UI_onSelectHandler;
				STabRows.Add(row);
			}
			
			bool marked = false;
			for (int i = 0; i < STabRows.Count; ++i)
			{
				GameObject row = STabRows[i];
				bool inst = i < count;
				NGUITools.SetActive(row, inst);
				if (!inst)
					continue;
				
				Transform t = row.transform;
				t.localPosition = new Vector3(0f, -i * kRowDY, 0f);
				
				String name = login.m_acct[i][0];
				UILabel label = row.GetComponent<UILabel>();
				M3CC_LABEL.SetTeLabelScale(label, M3CC_LABEL.FONT_DESC_001);
				label.text = name;
				
				if (!marked && name == acc)
				{
					marked = true;
					curMark.transform.localPosition = t.localPosition;
				}
			}
			
			M3CC_LABEL.SetButtonIcon(curMark, marked);
		}
		
		void	M3UI_onSelectHandler(GameObject go)
		{
			M3CC_LABEL.PlayButtonSound();
			
			int i = STabRows.IndexOf(go);
			if (i < 0 || i >= login.m_acct.Count)
				return;
			
			string[] ap = login.m_acct[i];
			ACCOUNT_Select.StatsBuildAcctName(ap[0], ap[1]);
			
			M3UI_DOClose();
		}
		
		void	M3UI_onCloseGUI(GameObject go)
		{
			M3CC_LABEL.PlayCloseSound();
			
			M3UI_DOClose();
		}
		
		//! Touches wait while the list scales out; then it goes.
		void	M3UI_DOClose()
		{
			FrameOnDismissed();
			
			M3GameTe.TouchProtect(true);
			SScaler.SetOnFinished(DismissPanel, true);
			SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
			M3CC_LABEL.ForceScaleOut(SScaler);
			M3CC_LABEL.ForceFadeOut(ref SFader_s);
		}
		
		public void	M3UI_DOUpdateFader()	//shortcut
		{
			M3CC_LABEL.ForceFadeTo(ref SFader_s);
		}
		
		public void	M3UI_DOUpdateScaler()	//shortcut
		{
			M3CC_LABEL.ForceScaleTo(SScaler);
		}
	}
}
