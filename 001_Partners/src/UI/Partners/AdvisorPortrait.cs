/*
 * Pooled advisor portrait that tints all its sprites, toggles an effects object and swaps between
 * a normal body container and a gacha container found by child name. init does the child lookups
 * lazily and is called from Awake and from each method that needs them, so calls made before Awake
 * also work.
 */
using UnityEngine;

namespace UI.Partners
{
    public class AdvisorPortrait : ResourceBase
    {
        private const string BODY_CONTAINER_NAME = "Scale";                 // game object containing normal sprites
        private const string GACHA_CONTAINER_NAME = "GachaPortrait";        // game object containing gacha sprites

        [SerializeField] GameObject m_display_effects = null;

        private Transform m_body_container = null;
        private Transform m_gacha_container = null;
        private UIBasicSprite[] m_sprites = null;

        public override void return_to_pool()
        {
            // Resets tint, effects and body visibility before pooling, so a reused portrait does not
            // keep the last caller's look.
            set_tint( Color.white );
            enable_effects( true );
            show_body( true );
            
            base.return_to_pool();
        }

        public void set_tint( Color tint )
        {
            init();

            for ( int i = 0; i < m_sprites.Length; ++i )
            {
                m_sprites[ i ].color = tint;
            }
        }

        public void enable_effects( bool enable )
        {
            NGUITools.SetActive( m_display_effects, enable );
        }

        public void show_body( bool show )
        {
            init();

            NGUITools.SetActive( m_body_container, show );
            // Exactly one container is shown: the body or the gacha portrait.
            NGUITools.SetActive( m_gacha_container, !show );
        }

        private void init()
        {
            // m_sprites doubles as the initialized flag, so the lookups run once per instance.
            if ( m_sprites != null )
            {
                return;
            }

            m_body_container = GameHelper.find_transform_in_children( transform, BODY_CONTAINER_NAME );
            m_gacha_container = GameHelper.find_transform_in_children( transform, GACHA_CONTAINER_NAME );
            // Passing true includes inactive children, so sprites inside a hidden container are
            // tinted too.
            m_sprites = GetComponentsInChildren< UIBasicSprite >( true );
        }

        private void Awake()
        {
            init();
        }
    }
}
