/// <summary>
/// Shows colored edge lines around one tile through four child sprites, each switched on by its own
/// SetEdge method with a color index. Init must run before any other call, since it looks up the
/// sprites those methods use. Instances are pooled in TiledHordeLine.sStates, and one counts as
/// free while its Tile is null.
/// </summary>
public class HordeLineState:UnityEngine.MonoBehaviour
{
	private static string[] sLineTypeNas = {"allianceLine_blue","allianceLine_red","allianceLine_yel" };
	
	//for pool
	private tk2dSprite AS1,AS2,AS3,AS4;//all sprites
	private TiledStorgeSlot mSlot;
	public TiledStorgeSlot Tile{get{return mSlot;} set{mSlot=value;}}		
	
	public void ForceNoMatch()
	{
		M3CC_LABEL.SetButtonIcon(AS1.gameObject,false);
		M3CC_LABEL.SetButtonIcon(AS2.gameObject,false);
		M3CC_LABEL.SetButtonIcon(AS3.gameObject,false);
		M3CC_LABEL.SetButtonIcon(AS4.gameObject,false);
	}
	
	public void Init()
	{
		AS1=M3CC_LABEL.Tk2D_FindCall_imgX(gameObject,"AS1");
		AS2=M3CC_LABEL.Tk2D_FindCall_imgX(gameObject,"AS2");
		AS3=M3CC_LABEL.Tk2D_FindCall_imgX(gameObject,"AS3");		
		AS4=M3CC_LABEL.Tk2D_FindCall_imgX(gameObject,"AS4");
	}
	
	public void SetEdgeLeftTop(int edgeColor){
		// edgeColor indexes sLineTypeNas, so only 0 to 2 are valid; any other value throws
		// IndexOutOfRangeException.
		string name=sLineTypeNas[edgeColor];
		AS2.spriteId=AS1.GetSpriteIdByName(name);
		M3CC_LABEL.SetButtonIcon(AS2.gameObject,true);
	}	
	
	public void SetEdgeRightTop(int edgeColor){
		string name=sLineTypeNas[edgeColor];
		AS1.spriteId=AS1.GetSpriteIdByName(name);
		M3CC_LABEL.SetButtonIcon(AS1.gameObject,true);
	}	
		
	public void SetEdgeLeftBottom(int edgeColor){
		string name=sLineTypeNas[edgeColor];
		AS3.spriteId=AS3.GetSpriteIdByName(name);
		M3CC_LABEL.SetButtonIcon(AS3.gameObject,true);
	}	
	
	public void SetEdgeRightBottom(int edgeColor){
		string name=sLineTypeNas[edgeColor];
		AS4.spriteId=AS4.GetSpriteIdByName(name);
		M3CC_LABEL.SetButtonIcon(AS4.gameObject,true);
	}	

	public static HordeLineState GetFree()
	{
		// Returns the first of the first 58 pool entries that has no Tile.
		for(int i=58,e=0;e<i;e++)
		{
			HordeLineState state=TiledHordeLine.sStates[e];
			if(state.Tile==null){
				return state;
			}
		}
		// With none free, entry 0 is returned while still in use.
		M3Debuger.Log("HordeLineState: no enough for use");
		return TiledHordeLine.sStates[0];		
	}	
}
