/*
 * Creates the chat row objects and turns a ChatSCard into NGUI label text. Init instantiates
 * CHAT_LIST_NUM rows under Bip01 and caches the current language code. SetChatIconInst chooses the
 * label text by channel value: 0 world, -2 system, -1 whisper, or the player's horde id. A card on
 * any other channel leaves the labels and ref strings unchanged. The text in each [RRGGBB]...[-]
 * tag is colored by NGUI.
 */
using System;
using UnityEngine;

[Serializable]
public class ChatList
{
    public GameObject Bip01;
    public GameObject prefab;

    /// <summary>
    /// Stays empty until Init runs.
    /// </summary>
    M3ChatItem[] mChatItems = new M3ChatItem[0];

    public void Init()
    {
        var conFab = 25.0f;
        var max = M3CC_CHAT_LIST.CHAT_LIST_NUM;
        mChatItems = new M3ChatItem[max];
        for (var i = 0; i < max; i++)
        {
            var chatGo = NGUITools.AddChild(Bip01, prefab);
            chatGo.name = "Chat-" + GCBetter.X_IntToString(i);
            var transNew = chatGo.transform;
            // Rows are stacked 25 units apart on local Y, so row 3 sits at 75.
            transNew.localPosition = new Vector3(0, i * conFab, 0);
            var item = GCBetter.X_GetComponent<M3ChatItem>(chatGo);
            item.Init();
            mChatItems[i] = item;
        }
        ChatLangTransTo = xd_gameware.GetCurLang();
    }

    /// <summary>
    /// Compared with "ara" to decide on Arabic shaping. Init and GetCurLangTrans refresh it.
    /// </summary>
    static string ChatLangTransTo = string.Empty;
    public static void GetCurLangTrans()
    {
        ChatLangTransTo = xd_gameware.GetCurLang();
    }

    public M3ChatItem[] GetTab()
    {
        // Returns the internal array itself, so changes made by a caller show up here.
        return mChatItems;
    }

    /// <summary>
    /// With TeTagLabel null, the whole colored line goes into TeChatLabel; otherwise the tag and
    /// the body are split between the two labels. all always holds the untranslated text. The
    /// system branch does not set szIcon or head, so they keep the values passed in.
    /// </summary>
    public static void SetChatIconInst(UILabel TeTagLabel, UILabel TeChatLabel,
        ChatSCard itb, ref int ctxStatus, ref string szIcon, ref string head, ref string all)
    {
        var status = 0;
        var chl = (int)itb.qwChannel1;
        var chat_content = itb.szSubstance;
        var chat_all = itb.szSubstance;

        // Shared messages are shown in orange and marked as same-language, so they skip
        // translation.
        if (!string.IsNullOrEmpty(itb.szShare4))
        {
            chat_content = "[FF7000]" + itb.szSubstance + "[-]";
            status = (int)TranslateStatus.TranslateSameLang;
        }
        else if (chl == -2)
        {
            status = (int)TranslateStatus.TranslateSameLang;
        }
        else if (itb.autotrans && ChatData.CheckAutoTrans())
        {
            chat_content = TranslateManager.Trans(itb.szSubstance, out status);
        }

        var war = ChatLangTransTo;
        if (string.Compare(war, "ara") == 0)
        {
            bool isself = (int)TranslateStatus.TranslatedSucceed == status;
            // Shaping is applied only to the player's own messages that were not translated
            // successfully.
            if (ChaID.isSelf(itb.szName3) && !isself)
            {
                var sss = ArabicSupport.ArabicFixer.Fix(chat_content);
                chat_content = sss;
            }
        }

        ctxStatus = status;

        var chl1 = (int)itb.qwChannel1;

        if (chl1 == 0)
        {
            var ss = mb.GetLangByTag("chat_world_icon");
            var icon = string.Format("[00FF00]{0}[-]{1}", ss, itb.szName3);
            var txt = string.Format("[00FF00]{0}[-]{1}: {2}", ss, itb.szName3, chat_content);
            all = string.Format("{0}{1}: {2}", ss, itb.szName3, chat_all);
            szIcon = string.Format("[00FF00]{0}[-]{1}: ", ss, itb.szName3);
            head = string.Format("{0}{1}: ", ss, itb.szName3);
            if (TeTagLabel == null)
            {
                TeChatLabel.text = txt;
            }
            else
            {
                TeTagLabel.text = icon;
                TeChatLabel.text = chat_content;
            }
        }
        else if (chl1 == -2)
        {
            var ss = mb.GetLangByTag("chat_system_icon");
            var icon = string.Format("[FFFF00]{0}{1}[-]", ss, itb.szName3);
            var txt = string.Format("[FFFF00]{0}[-]{1}", ss, chat_content);
            all = string.Format("{0}{1}", ss, chat_all);
            if (TeTagLabel == null)
            {
                TeChatLabel.text = txt;
            }
            else
            {
                TeTagLabel.text = icon;
                TeChatLabel.text = chat_content;
            }
        }
        else if (chl1 == -1)
        {
            var status_str = string.Empty;
            // To = 3 marks the offline notice: it gets no status text and uses the system icon. To
            // = 2 uses the "from" format. Any other value uses the "to" format, which takes the
            // name as format argument {0}.
            if (itb.To == 3)
            {
                status_str = string.Empty;
            }
            else if (itb.To == 2)
            {
                var ss = mb.GetLangByTag("chat_whisper_from");
                status_str = string.Format(ss, itb.szName3);
            }
            else
            {
                var ss = mb.GetLangByTag("chat_whisper_to");
                status_str = string.Format(ss, itb.szName3);
            }

            var ss1 = mb.GetLangByTag("chat_whisper_icon");
            if (itb.To == 3)
            {
                ss1 = mb.GetLangByTag("chat_system_icon");
            }

            var icon = string.Format("[F436FF]{0}[-]{1}", ss1, status_str);
            var txt = string.Format("[F436FF]{0}[-]{1}: {2}", ss1, status_str, chat_content);
            all = string.Format("{0}{1}: {2}", ss1, status_str, chat_all);
            szIcon = string.Format("[00FF00]{0}[-]{1}: ", ss1, status_str);
            head = string.Format("{0}{1}: ", ss1, status_str);
            if (TeTagLabel == null)
            {
                TeChatLabel.text = txt;
            }
            else
            {
                TeTagLabel.text = icon;
                TeChatLabel.text = chat_content;
            }
        }
        else if (ChaID.sData.qwHordeID91 == itb.qwChannel1)
        {
            var ss = mb.GetLangByTag("chat_alliance_icon");
            var icon = string.Format("[F436FF]{0}[-]{1}", ss, itb.szName3);
            var txt = string.Format("[0064FF]{0}[-]{1}: {2}", ss, itb.szName3, chat_content);
            all = string.Format("{0}{1}: {2}", ss, itb.szName3, chat_all);
            szIcon = string.Format("[00FF00]{0}[-]{1}: ", ss, itb.szName3);
            head = string.Format("{0}{1}: ", ss, itb.szName3);
            if (TeTagLabel == null)
            {
                TeChatLabel.text = txt;
            }
            else
            {
                TeTagLabel.text = icon;
                TeChatLabel.text = chat_content;
            }
        }
    }
}
