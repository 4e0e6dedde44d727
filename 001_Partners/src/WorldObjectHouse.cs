/*
 * World object for a house whose kingdom is either serialized or parsed from the game object's
 * name.
 */
using System.Diagnostics;
using UnityEngine;

// House world Object.
public class WorldObjectHouse : WorldObjectBuilding
{
    [SerializeField] KingdomType m_kingdom_type = KingdomType.Invalid;

    public KingdomType KingdomType
    {
        get
        {
            if ( m_kingdom_type == KingdomType.Invalid )
            {
                // For example, "WorldObjectHouse2" gives kingdom 2, which is then stored; any
                // remainder that is not an integer makes int.Parse throw.
                m_kingdom_type = (KingdomType)( int.Parse( name.Replace( "WorldObjectHouse", string.Empty ) ) );
            }

            return m_kingdom_type;
        }
    }

    public static string get_file_name( KingdomType kingdom_type )
    {
        return string.Format( "WorldObjectHouse_{0}", EnumCache.KINGDOM_TYPE[ kingdom_type ] );
    }

#region Interface
    [Conditional("UNITY_EDITOR")]
    public void editor_validate( string filename )
    {
    }
#endregion
}
