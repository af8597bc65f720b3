/*
 * Handles world boss requests and replies on the client. ReqBossGot and ReqBossChannel send
 * commands, and the Ack methods decode reply byte arrays into static maps of boss cards and damage
 * rankings. AckBossGotRst either rebuilds the boss list or loads one boss's rankings and
 * last-killer info, while AckBossDataRst applies pushed updates to bosses already in s_BossGotMap.
 * ToPct turns each card's per-slot unit counts into HP figures using the templates in
 * mb_boss_sp.boss_map. Both callbacks are one-shot: each ack method that invokes one sets it to
 * null afterwards, so callers must set it again before every request.
 */
using EGameSvrCmd;
public class BossData : UnityEngine.MonoBehaviour
{
	
	/// <summary>
	/// Invoked only when a get reply succeeds with byOP3 of 1, and reset to null after every
	/// AckBossGotRst call, whether it succeeded or not.
	/// </summary>
	public delegate void F_onAckBossGotRst();
	public static F_onAckBossGotRst onAckBossGotRst;
	/// <summary>
	/// Invoked only on a zero channel result, and reset to null after every AckBossChannelRst call.
	/// </summary>
	public delegate void F_onAckBossChannelRst();
	public static F_onAckBossChannelRst onAckBossChannelRst;

	
	/// <summary>
	/// Boss cards keyed by boss ID. An op-1 reply with boss ID 0 rebuilds the whole map, and
	/// AckBossDataRst patches entries in place but skips IDs that are not already present.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int,BossSCard> s_BossGotMap=new System.Collections.Generic.Dictionary<int,BossSCard>(10);
	/// <summary>
	/// Damage rankings keyed by decoded name. The _man map holds BossKillMan rows (rank type 1) and
	/// the _allis map holds BossKillHorde rows (rank type 2). A get reply clears and refills them,
	/// and Dictionary.Add throws on a duplicate name; a data push upserts instead.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string,BossKillSCard> s_BossKillMap_man=new System.Collections.Generic.Dictionary<string,BossKillSCard>(10);
	public static System.Collections.Generic.Dictionary<string,BossKillSCard> s_BossKillMap_allis=new System.Collections.Generic.Dictionary<string,BossKillSCard>(10);


	public static void ReqBossGot( int byOP, int nBossID )
	{
		cts_char_bossget_t cmd=new cts_char_bossget_t();
		cmd.byCmd1=(byte)CMD_CHAR.CMD_CHAR_BOSSGET;
		cmd.nBossID3=nBossID;
		// byOP is sent as a single byte, so values above 255 are truncated.
		cmd.byOP2=(byte)byOP;
		
		M3UIWaiting.AddWaitingCmd((int)CMD_CHAR.CMD_CHAR_BOSSGET);
		net.Send(cmd);

	}
	public static void ReqBossChannel( int byOP, ulong qwChannelID )
	{
		cts_char_channel_t cmd=new cts_char_channel_t();
		cmd.byCmd1=(byte)CMD_CHAR.CMD_CHAR_CHANNEL;
		cmd.qwChannelID3=qwChannelID;
		cmd.byOP2=(byte)byOP;
		
		M3UIWaiting.AddWaitingCmd((int)CMD_CHAR.CMD_CHAR_CHANNEL);
		net.Send(cmd);
	}


	/// <summary>
	/// Recomputes PctHP and TotalHP from the template's six ships. A card whose boss ID is not in
	/// mb_boss_sp.boss_map keeps its current values, which is why callers preset TotalHP to 1 and
	/// PctHP to 0. Each ship reads ResNum at Pos-1, clamped so that Pos 0 maps to slot 0.
	/// </summary>
	public static void ToPct( ref BossSCard newCard )
	{

		int nBossID1=newCard.nBossID1;
		// byPct4 is a percentage, so a value of 100 gives a rate of 1.
		float rate=(float)(newCard.byPct4) * 0.01f;
	
		if(mb_boss_sp.boss_map.ContainsKey( nBossID1) )
		{
			mb_boss xx=mb_boss_sp.boss_map[nBossID1];
			newCard.PctHP=0;
			newCard.TotalHP=0;
			for (int i = 0 ; i < 6 ; ++i) 
			{
				mb_boss_ship shipX=xx.sixShip[i];
				
				int index=UnityEngine.Mathf.Max(0,shipX.Pos-1);
				int num=newCard.ResNum[index];
				// TotalHP is the full template HP. With a ship of num 10 and nHP 100, this
				// gives 10*100 = 1000, and ceiling rounding happens per ship.
				float leftX=(float)(shipX.num)*(float)(shipX.nHP);
				
				
				// Current HP is the slot's count times ship HP times rate, rounded up per ship.
				// For example, ResNum 7, nHP 100 and byPct4 100 give 700, against a TotalHP of
				// 1000 for a template num of 10.
				int lostX=UnityEngine.Mathf.CeilToInt((float)(num)*(float)(shipX.nHP)*rate );
				
				newCard.PctHP+=lostX;
				newCard.TotalHP+= UnityEngine.Mathf.CeilToInt(leftX );
			}
		}
	}

	public static void AckBossGotRst( byte[] data )
	{

		// The reply struct is read starting at byte 1, and the variable-length data follows it at
		// offset0+1.
		stc_char_bossget_rst_t resp=xd_pack.ByteToStruct<stc_char_bossget_rst_t>(data, 1 );
		
		if( resp.byRst2 == 0 )
		{
			int nCurIdx=0;
			int offset0=xd_gameware.getsize<stc_char_bossget_rst_t>();
			int iCurTime=xd_gameware.GetCurTime();

			// Last-killer info is wiped on every successful reply, before either op is handled.
			BossLastKiller.Clear();           

			if( resp.byOP3 == 1 )
			{
				// Boss ID 0 asks for the full list, and a positive ID asks for that boss's
				// rankings.
				if( resp.nBossID4 == 0 )
				{
					s_BossGotMap.Clear();
					
					int nBossNum5=resp.byBossNum5;
					
					// Each boss record is a Boss struct followed by six 32-bit unit counts, one
					// per ship slot, and the cursor advances past both.
					nCurIdx=offset0+1;
					int offset1=xd_gameware.getsize< Boss >();
					for(int i=0;i<nBossNum5;++i)
					{
						Boss bs=xd_pack.ByteToStruct<Boss >(data, nCurIdx );
						
						BossSCard xx=new BossSCard();
						
						xx.byStatus2			=bs.byStatus2;
						xx.nBossID1				=bs.nBossID1;
						xx.nTimeout3			=bs.nTimeout3;
						xx.byPct4				=bs.byPct4;
						xx.TotalHP	=1;
						xx.PctHP	=0;
						
						// A zero timeout leaves EndResCDSecs unset; otherwise the timeout becomes
						// an absolute time by adding the current time.
						if( bs.nTimeout3 > 0 )
							xx.EndResCDSecs			= bs.nTimeout3 + iCurTime ;
						
						nCurIdx+=offset1;
						for(byte pos=0;pos<6;++pos)
						{
							xx.ResNum[pos]=System.BitConverter.ToInt32(data,nCurIdx);
							nCurIdx+=xd_gameware.getsize<Boss1Int >();
						}


						ToPct( ref xx);

						// Add throws if the reply lists the same boss ID twice.
						s_BossGotMap.Add( xx.nBossID1 , xx);
					}
					// The upcoming boss is not in the payload. A full-HP card is built from its
					// template and overwrites any listed entry with the same ID.
					int NextBossID=resp.nNextBossID8;
					if(mb_boss_sp.boss_map.ContainsKey( NextBossID) )
					{
						mb_boss nextbossX=mb_boss_sp.boss_map[NextBossID];
						
						BossSCard xx=new BossSCard();
						
						xx.byStatus2			=(byte)EBossStatus.EBossStatus_OnGot;
						xx.nBossID1				=nextbossX.nID;
						xx.byPct4				=100;
						xx.nTimeout3			=resp.nNextBossTime9;
						
						if( resp.nNextBossTime9 > 0 )
							xx.EndResCDSecs			= resp.nNextBossTime9 + iCurTime ;
						
						
						for(int bbx=nextbossX.sixShip.Length,i=0;i<bbx;++i)
						{
							int index=nextbossX.sixShip[i].Pos-1;
							xx.ResNum[index]=nextbossX.sixShip[i].num;
						}
						
						xx.TotalHP	=1;
						xx.PctHP	=0;
						ToPct( ref xx);
					
						if( s_BossGotMap.ContainsKey(NextBossID) )
							s_BossGotMap[NextBossID]=xx;
						else
							s_BossGotMap.Add( xx.nBossID1 , xx);
					}
				}
				else if( resp.nBossID4 > 0 )
				{
					// Ranking payload layout: man records, then horde records, then, only when the
					// boss counts as dead, the killer name bytes followed by the loot bytes.
					nCurIdx=offset0+1;
					
					s_BossKillMap_man.Clear();
					int nManNum6=resp.byManNum6;
					
					if( nManNum6 > 0 )
					{
						BossKillMan[] ms=xd_pack.ByteToStructArray<BossKillMan>(data, nCurIdx, nManNum6 );
						for(int i=0;i<nManNum6;++i)
						{
							BossKillMan xx=ms[i];
							
							
							BossKillSCard kkk=new BossKillSCard();
							
							kkk.szName=xd_gameware.BytesToStr(xx.szName2);
							kkk.PctNum=xx.nNum3;
							kkk.byRankType=1;

							s_BossKillMap_man.Add(kkk.szName,kkk);
						}
					}

					int offsetBossKillMan =xd_gameware.getsize<BossKillMan >();
					nCurIdx+=nManNum6 * offsetBossKillMan ;
					
					s_BossKillMap_allis.Clear();
					int nHordeNum7=resp.byHordeNum7;
					
					if(nHordeNum7 > 0)
					{
						BossKillHorde[] kkaa=xd_pack.ByteToStructArray<BossKillHorde>(data, nCurIdx, nHordeNum7 );
						
						for(int i=0;i<nHordeNum7;++i)
						{
							BossKillHorde xx=kkaa[i];
							
							BossKillSCard kkk=new BossKillSCard();
							
							kkk.szName=xd_gameware.BytesToStr(xx.szName2);
							kkk.PctNum=xx.nNum3;
							kkk.byRankType=2;
							
							s_BossKillMap_allis.Add(kkk.szName,kkk);
						}
					}
					
					
					int offsetBossKillHorde=xd_gameware.getsize<BossKillHorde >();

					// Death is judged from s_BossGotMap, so the list must already be loaded. An
					// unknown boss reads as alive, and then the name and loot bytes are not read.
					bool bBossIsDead=CheckBossIsDead( resp.nBossID4);
					if( bBossIsDead )
					{
						BossLastKiller.nBossID1=resp.nBossID4;

						// The cursor moves past the horde records only here, because nothing after
						// them is read otherwise.
						nCurIdx+=nHordeNum7 * offsetBossKillHorde ;
						if( resp.byNameSize10 > 0)
						{
							byte[]  bytesNickName=new byte[ resp.byNameSize10];
							System.Array.Copy(data,nCurIdx,bytesNickName,0,resp.byNameSize10);
							
							BossLastKiller.szName=xd_gameware.BytesToStr(bytesNickName);
						}
						else
							BossLastKiller.szName=string.Empty;
						
						
						nCurIdx+=resp.byNameSize10;
						if( resp.byLootSize11 > 0)
						{
							byte[]  bytesLoot=new byte[ resp.byLootSize11];
							System.Array.Copy(data,nCurIdx,bytesLoot,0,resp.byLootSize11);
							
							BossLastKiller.szLootStr=xd_gameware.BytesToStr( bytesLoot );
						}
						else
							BossLastKiller.szLootStr=string.Empty;
					}
					else
					{
						BossLastKiller.Clear();
					}

						
					// The player's own cup and damage totals are set whether or not the boss is
					// dead.
					BossLastKiller.nGotBossCupNum=resp.nMyCup13;
					BossLastKiller.nBossDmgNum=resp.nMyNum12;
				}
				
				// Fires for both the list and the ranking sub-replies, but not for op 2 or for
				// errors.
				if(onAckBossGotRst != null)
					onAckBossGotRst();
			}
			else if( resp.byOP3 == 2 )
			{

				// Op 2 is a paid cooldown reset: the cost from the DDBossCost command definition
				// is deducted locally and the boss cooldown is cleared.
				int iGemCost=(int)xd_gameware.GetCmndef((int)EGameCmdDef.EGameCmdDef_DDBossCost, 1f);

				M3GameTe.Deduct_buyxx( iGemCost );

				M3BossChannel.StatsBossGotSetcdClear();
			}
		}
		else if(resp.byRst2 == -2 ) // -2  ddboss_isdead
		{
			string szError=mb.GetLangByTag("WorldBossIsDead");
			M3UIAck.GO_ack(szError,null);
		}
		else if(resp.byRst2 == -3 ) // -3  no enough gems
		{
			string szErrorFmt=mb.GetLangByTag("no enough gems");
			M3UIAck.GO_ack(szErrorFmt,null);
		}
		else if( resp.byRst2 != 0 )
		{
			// Reached for any nonzero result other than -2 and -3; the result codes are signed.
			string szError=mb.GetLangByTag("unknown error");
			M3UIAck.GO_ack(szError,null);
		}

		// Reset on every reply, including errors and op 2, so a handler fires again only if it is
		// set anew.
		onAckBossGotRst=null;

		M3Debuger.Log("stc_char_bossget_rst_t:{0}",GCBetter.X_SByteToString( resp.byRst2 ) );
	}

	static bool CheckBossIsDead( int nBossID1)
	{
		System.Collections.Generic.Dictionary<int,BossSCard> _kkMap=s_BossGotMap;
		if( _kkMap.ContainsKey( nBossID1 ) )
		{
			BossSCard xx=_kkMap[ nBossID1 ];
			// Status 0 or 2 counts as dead, and a boss missing from s_BossGotMap counts as alive.
			return (xx.byStatus2 == 0 || xx.byStatus2 == 2);
		}

		return false;
	}

	/// <summary>
	/// Applies a pushed boss update to cards already in s_BossGotMap and, for the world boss,
	/// refreshes its rankings.
	/// </summary>
	public static void AckBossDataRst( byte[] data )
	{
		stc_char_bossdata_rst_t resp=xd_pack.ByteToStruct<stc_char_bossdata_rst_t>(data, 1 );

		int offset1=xd_gameware.getsize<stc_char_bossdata_rst_t >() ;

		int iCurTime=xd_gameware.GetCurTime();

		int nCurIdx=offset1+1;


		bool bRet=false;
		bool bChangeWordBoss=false;

		if( resp.byBossNum2 > 0 )
		{
			int bossNum=resp.byBossNum2;
			int offsetx=xd_gameware.getsize<Boss >();
			Boss bs=xd_pack.ByteToStruct<Boss>(data, nCurIdx );

			// Rankings are applied only when the push holds exactly one boss and that boss is the
			// world boss. The first record is peeked for this check without moving the cursor.
			if(resp.byBossNum2 == 1)
			{
				bChangeWordBoss= ( bs.nBossID1 == M3BossChannel.kID_WorldBoss ) ;
			}

			for(int i=0;  i<bossNum ; ++i)
			{
				Boss xx=xd_pack.ByteToStruct<Boss>(data, nCurIdx );
				
				nCurIdx+=offsetx;
				int[] rese=new int[6];
				
				for(byte pos=0;pos<6;++pos)
				{
					rese[pos]=System.BitConverter.ToInt32(data,nCurIdx);
					nCurIdx+=xd_gameware.getsize<Boss1Int >();
				}

				// Records for bosses that are not loaded are skipped, but their bytes are still
				// consumed so later records stay aligned.
				if( s_BossGotMap.ContainsKey(xx.nBossID1) )
				{
					BossSCard newCard=s_BossGotMap[xx.nBossID1] ;
					newCard.byStatus2=xx.byStatus2;
					newCard.ResNum=rese;
					ToPct( ref newCard );
					
					s_BossGotMap[ newCard.nBossID1 ]=newCard;
				}
			}

			M3UIBoss.StatsBossGotUpdate();
		}

		// 世界boss 的统计
		if( bChangeWordBoss && resp.byManNum3 > 0)
		{
			bRet=true;

			// Unlike AckBossGotRst, rankings are upserted by name and never cleared, so names
			// missing from this push keep their old rows.
			int manNum=resp.byManNum3;
			int offsetx=xd_gameware.getsize<BossKillMan >();;

			BossKillMan[] msg =xd_pack.ByteToStructArray<BossKillMan>(data, nCurIdx, manNum) ;
			for(int i=0;  i<manNum ; ++i)
			{


				BossKillMan tt=msg[i];

				BossKillSCard kkk=new BossKillSCard();

				kkk.szName=xd_gameware.BytesToStr(tt.szName2);
				kkk.PctNum=tt.nNum3;
				kkk.byRankType=1;

				if( s_BossKillMap_man.ContainsKey(kkk.szName) )
					s_BossKillMap_man[ kkk.szName ]=kkk;
				else
					s_BossKillMap_man.Add( kkk.szName ,kkk );
			}

			nCurIdx+=manNum * offsetx;


		}

		if(bChangeWordBoss && resp.byHordeNum4 > 0)
		{
			bRet=true;

			int HordeNum= resp.byHordeNum4;
			
			// Reads at the cursor left after the man records. Horde rows here also carry nickname
			// and icon fields.
			BossKillHorde[] msgx=xd_pack.ByteToStructArray<BossKillHorde>(data,  nCurIdx, HordeNum) ;

			for(int i=0;  i<HordeNum ; ++i)
			{
				BossKillHorde xx=msgx[i];
				BossKillSCard kkk=new BossKillSCard();
				
				kkk.szName=xd_gameware.BytesToStr(xx.szName2);
				kkk.PctNum=xx.nNum3;
				kkk.byRankType=2;
				
				kkk.szNick5=xd_gameware.BytesToStr(xx.szNick5);
				kkk.byIconColor6=xx.byIconColor6;
				kkk.byIconShape7=xx.byIconShape7;
				kkk.byIconPat8=xx.byIconPat8;

				if( s_BossKillMap_allis.ContainsKey( kkk.szName ) )
					s_BossKillMap_allis[ kkk.szName ]=kkk;
				else
					s_BossKillMap_allis.Add( kkk.szName ,kkk );

			}
		}

		// The killed-stats view refreshes only when at least one ranking list was applied.
		if( bRet )
		{
			M3BossChannel.StatsBossKilledUpdate();
		}

		M3Debuger.Log("stc_char_bossdata_rst_t:{0},{1},{2}",
		              GCBetter.X_ByteToString( resp.byBossNum2 ),
		              GCBetter.X_ByteToString(resp.byManNum3 ),
		              GCBetter.X_ByteToString(resp.byHordeNum4 )
		              );
	}

	public static void AckBossChannelRst( byte[] data )
	{
		stc_char_channel_rst_t resp=xd_pack.ByteToStruct<stc_char_channel_rst_t>(data, 1 );

		if( resp.byRst2 == 0 )
		{
			if(onAckBossChannelRst != null)
				onAckBossChannelRst();
		}
		else if( resp.byRst2 == -1 )
		{
			string szErrorFmt=mb.GetLangByTag("channelIsInvalid");
			M3UIAck.GO_ack(szErrorFmt,null);
		}
		// Reset for every result. Only -1 shows a message, and other nonzero codes are only
		// logged.
		onAckBossChannelRst=null;

		M3Debuger.Log("stc_char_channel_rst_t:{0},{1}",
		              GCBetter.X_SByteToString(resp.byRst2),
		              GCBetter.X_ByteToString(resp.byOP3 ) );
	}

}
