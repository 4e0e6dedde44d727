/*
 * World object for a franchise building whose type is either serialized or parsed from the game
 * object's name.
 */
using System.Diagnostics;
using UnityEngine;

// Franchise world Object.
public class WorldObjectFranchise : WorldObjectBuilding
{
    [SerializeField] FranchiseType m_franchise_type = FranchiseType.Invalid;

    public FranchiseType FranchiseType
    {
        get
        {
            if ( m_franchise_type == FranchiseType.Invalid )
            {
                // For example, "WorldObjectFranchise3" gives type 3, which is then stored; any
                // remainder that is not an integer makes int.Parse throw.
                m_franchise_type = (FranchiseType)( int.Parse( name.Replace( "WorldObjectFranchise", string.Empty ) ) );
            }

            return m_franchise_type;
        }
    }

    #region Static
    public static string get_file_name( FranchiseType franchise_type )
    {
        return string.Format( "WorldObjectFranchise_{0}", EnumCache.FRANCHISE_TYPE[ franchise_type ] );
    }
    #endregion

#region Interface
    [Conditional("UNITY_EDITOR")]
    public void editor_validate( string filename )
    {
    }
#endregion
}
