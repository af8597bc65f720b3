/*
 * Keeps one shared, sorted list of selectable portrait ids and turns ids into atlas sprite names.
 * CopyPhotoToList rebuilds the list from the character's stored icon and the hero map, where each
 * hero key k becomes id 50 + k. GetPhoto and IndexOf convert between list positions and ids. The
 * Set* extension methods choose a sprite name from an id and pass it to the atlas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class M3CC_PHOTO
{
    public static List<int> IDs_photo = new List<int>();

    public static void CopyPhotoToList()
    {
        IDs_photo.Clear();

        var nCach = ChaID.sData.byIconCreate114;
        if ( nCach > 0 ) {
            IDs_photo.Add( nCach );
        }
		
        foreach ( KeyValuePair<int,HeroDevSCard> pair in HeroSData.s_HeroDevSMap )
        {
            int key = pair.Key;
            IDs_photo.Add( 50 + key );
        }
        
        // Sorting puts the ids in ascending order, so stored icon 2 with hero keys 3 and 1 yields
        // [2, 51, 53].
        IDs_photo.Sort();
    }

    public static int GetPhoto( int item )
    {
        int nCnt = IDs_photo.Count;
        if ( item < 0 || item > nCnt - 1 ) {
            return -1;
        }

        return IDs_photo[item];
    }

    public static int IndexOf( int photo )
    {
        return IDs_photo.IndexOf( photo );
    }

    public static void Clear()
    {
        IDs_photo.Clear();
    }

    public static void SetPhotoSprite( this UISprite shape, IconAtlasList STabAtlas, int photo )
    {
        // Ids 1 and 2 map to photo1 and photo2. Ids above 50 drop the offset, so 53 becomes
        // photo_icon_3. Any other id leaves the sprite unchanged.
        if ( photo == 1 || photo == 2 ) {
            string CFG_CHA_ICON = "photo" + photo.ToString( "D1" );
			STabAtlas.SetSprite( shape, CFG_CHA_ICON );
        }
        else if ( photo > 50 ) {
            string CFG_CHA_ICON = "photo_icon_" + ( ( photo - 50 ).ToString( "D1" ) );
			STabAtlas.SetSprite( shape, CFG_CHA_ICON );
        }
    }
    public static void SetKingsPhoto( this UISprite shape, IconAtlasList STabAtlas, int photo )
    {
        if ( photo == 1 || photo == 2 ) {
            string CFG_CHA_ICON = "photo" + photo.ToString( "D1" );
			STabAtlas.SetSprite( shape, CFG_CHA_ICON );
        }
        else if ( photo > 50 ) {
            string CFG_CHA_ICON = "hero_icon_" + ( ( photo - 50 ).ToString( "D1" ) );
			STabAtlas.SetSprite( shape, CFG_CHA_ICON );
        }
    }
    public static void SetKingsPostIcon( this UISprite shape, IconAtlasList STabAtlas, int photo )
    {
        string CFG_CHA_ICON = "icon_2160" + photo.ToString( "D2" );
        STabAtlas.SetSprite( shape, CFG_CHA_ICON );
    }
}
