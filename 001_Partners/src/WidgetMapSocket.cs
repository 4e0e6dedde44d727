/*
 * Map slot that shows one building. populate binds a building, reuses or creates its pooled world
 * object and info widget, and sets its visuals. After that, the static game events subscribed in
 * Awake drive flyoff texts, resource flyoffs, visual effects and the tap indicator. Every socket
 * receives every event, so most listeners first check that the event concerns the bound Building.
 * The remove_ helpers return pooled widgets to the pool and null their fields, so the matching
 * show_ helpers create fresh ones the next time they are needed.
 */
using UnityEngine;

public class WidgetMapSocket : MonoBehaviour
{
	/// <summary>
	/// Minimum number of seconds between two maturation income texts from this socket.
	/// </summary>
	private const float INCOME_FLYOFF_COOLDOWN = 0.8f;
	private const float LOCKED_DISPLAY_TIME = 1.5f;

	/// <summary>
	/// These set up the shared stagger for tap income effects. Successive taps are scheduled at
	/// 0.15, 0.50, 0.85 and 1.20 seconds; the next step reaches 1.55 and wraps back to 0.15.
	/// </summary>
	private const float DELAY_START = 0.15f;
	private const float DELAY_STEP = 0.35f;
	private const float DELAY_MAX = 1.55f;

	private const float TAP_COLLIDER_RESET_DELAY = 0.5f;

	/// <summary>
	/// Static, so tap incomes arriving together on different sockets start their effects at
	/// different times.
	/// </summary>
	private static float s_delay = DELAY_START;
	/// <summary>
	/// Found from the first socket that builds an info widget, then handed to every socket's info
	/// widget.
	/// </summary>
	private static UIScrollView s_scroll_view;

	[SerializeField] private GameObject m_display_empty;
	[SerializeField] private GameObject m_expanded_collider;

	[SerializeField] private Transform m_world_object_anchor;
	[SerializeField] private Transform m_widget_anchor;

	[SerializeField] private Transform m_building_info_anchor;

	[SerializeField] private Transform m_tap_flyoff_anchor;
	[SerializeField] private int m_tap_flyoff_count;

	private VisualEffectBase m_effect_maturation;
	private VisualEffectLooping m_effect_upgrade_multi;

	private WidgetMapBuildingInfo m_widget_building_info;
	private WidgetMapBuildingMilestone m_widget_building_miletone;
	private WidgetMapBuildingName m_widget_building_name;
	private WidgetMapTapIndicator m_widget_tap_indicator;

	private WorldObjectBuilding m_world_object_building;

	private Transform m_transform;

	/// <summary>
	/// Time.time before which show_maturation_flyoff_text does nothing.
	/// </summary>
	private float m_maturation_flyoff_next_time;

	/// <summary>
	/// One options object serves every flyoff text; show_flyoff_text resets it before each use.
	/// </summary>
	private Choreography.Options m_flyoff_text_options = new Choreography.Options();

	/// <summary>
	/// Lets the lucky-event completion listener remove only a maturation effect spawned as the
	/// lucky-event kind.
	/// </summary>
	private VisualEffectMaturationType m_effect_maturation_type = VisualEffectMaturationType.Invalid;

	/// <summary>
	/// Read later by the delayed on_franchise_tap_effects. A second tap income inside the delay
	/// overwrites it before the first effect runs.
	/// </summary>
	private bool m_is_tap_critical;

	#region Properties
	public BuildingBase Building
	{
		get;
		private set;
	}

	public bool IsOnScreen
	{
		// Visibility is judged only by the active flag and world y between -1 and 0.5, not by a
		// camera test.
		get { return this.gameObject.activeInHierarchy && m_transform.position.y >= -1f && m_transform.position.y <= 0.5f; }
	}

	public Vector3 ScreenPosition
	{
		get { return GameHelperTycoon.screen_position(m_transform); }
	}
	
	public Vector3 BuildingInfoAnchorPosition
	{
		get { return m_building_info_anchor.localPosition; }
		set { m_building_info_anchor.localPosition = value; }
	}
	
	public WidgetMapBuildingInfo WidgetMapBuildingInfo
	{
		get { return m_widget_building_info; }
	}

	public bool IsInfoExpanded
	{
		get { return m_widget_building_info != null && m_widget_building_info.IsExpanded; }
	}
	#endregion

	#region React

	/// <summary>
	/// Shows the tap indicator for a house of the advisor's lineage as soon as one of the new
	/// advisor's perks is a tap perk relevant to the house's kingdom. It stops at the first match.
	/// </summary>
	private void on_advisor_activated_listener(LineageType lineage_type, int slot, AdvisorBase new_advisor, AdvisorBase old_advisor)
	{
		if (Building == null || Building.BuildingType != BuildingType.House || lineage_type != Building.LineageType)
		{
			return;
		}

		for (int i = 0; i < new_advisor.Perks.Length; i++)
		{
			AdvisorPerk perk = new_advisor.Perks[i];
			if (perk.IsTapPerk && perk.is_relevant(Building.KingdomType, null, TierType.Invalid))
			{
				show_tap_indicator();
				break;
			}
		}
	}

	/// <summary>
	/// Only runs for this building while on screen. The text is throttled inside
	/// show_maturation_flyoff_text. A new effect is spawned only when none is held; the field is
	/// cleared when the effect completes or is removed.
	/// </summary>
	private void on_franchise_maturation_listener(BuildingFranchise franchise)
	{
		if (Building != franchise || !this.IsOnScreen)
		{
			return;
		}

		show_maturation_flyoff_text();

		if (m_effect_maturation != null)
		{
			return;
		}

		if (Building.IsAffectedByLuckyEvent)
		{
			m_effect_maturation_type = VisualEffectMaturationType.LuckyEvent;
			m_effect_maturation = VisualEffectsManager.spawn_visual_effect(VisualEffectMaturationType.LuckyEvent, m_world_object_anchor);
		}
		else
		{
			m_effect_maturation_type = VisualEffectMaturationType.Invalid;
			m_effect_maturation = VisualEffectsManager.spawn_visual_effect_maturation(Building.LineageType, franchise.Maturation, m_world_object_anchor);
		}
	}

	private void on_franchise_palette_changed_listener(BuildingFranchise franchise, PaletteType palette_previous, PaletteType palette_current)
	{
		// Palette changes on an unpurchased franchise are ignored here; set_building_visual
		// applies the palette later.
		if (Building == franchise && Building.IsPurchased)
		{
			m_world_object_building.set_visual(Building.VisualTier, palette_current, Building.IsPurchased);
		}
	}

	private void on_franchise_tap_income_listener(BuildingFranchise franchise, bool is_critical)
	{
		if (Building != franchise)
		{
			return;
		}

		// The flag is stored, then the effects are scheduled at the shared delay, and the delay is
		// advanced and wrapped for the next tap.
		m_is_tap_critical = is_critical;

		GameHelper.wait_to_call(this, on_franchise_tap_effects, s_delay);
		s_delay += DELAY_STEP;
		if (s_delay >= DELAY_MAX)
		{
			s_delay = DELAY_START;
		}
	}

	/// <summary>
	/// During a tap or maturation income lucky event, or a critical tap during a tap-crit event,
	/// lucky-event popups are shown. Otherwise a Midas tier of 0 or more picks the 02 currency
	/// popups and a negative tier picks the 01 ones. A lineage outside the three cases gets no
	/// popup but still triggers the world object's tap.
	/// </summary>
	private void on_franchise_tap_effects()
	{
		LuckyEventType lucky_event_current = LuckyEventManager.CurrentLuckyEventType;
		if (lucky_event_current == LuckyEventType.TapIncome || lucky_event_current == LuckyEventType.MaturationIncome || (m_is_tap_critical && lucky_event_current == LuckyEventType.TapCrit))
		{
			FlyoffManager.show_resource_flyoffs<FlyoffPopupLuckyEvent>((double)m_tap_flyoff_count, 0f, this.ScreenPosition);
		}
		else if (TapManager.MidasTierCurrent >= 0)
		{
			switch (Building.LineageType)
			{
				case LineageType.Earth:
					FlyoffManager.show_resource_flyoffs<FlyoffPopupCurrencySoftA02>((double)m_tap_flyoff_count, 0f, this.ScreenPosition);
					break;
				case LineageType.Space:
					FlyoffManager.show_resource_flyoffs<FlyoffPopupCurrencySoftB02>((double)m_tap_flyoff_count, 0f, this.ScreenPosition);
					break;
				case LineageType.Jungle:
					FlyoffManager.show_resource_flyoffs<FlyoffPopupCurrencySoftC02>((double)m_tap_flyoff_count, 0f, this.ScreenPosition);
					break;
			}
		}
		else
		{
			switch (Building.LineageType)
			{
				case LineageType.Earth:
					FlyoffManager.show_resource_flyoffs<FlyoffPopupCurrencySoftA01>((double)m_tap_flyoff_count, 0f, this.ScreenPosition);
					break;
				case LineageType.Space:
					FlyoffManager.show_resource_flyoffs<FlyoffPopupCurrencySoftB01>((double)m_tap_flyoff_count, 0f, this.ScreenPosition);
					break;
				case LineageType.Jungle:
					FlyoffManager.show_resource_flyoffs<FlyoffPopupCurrencySoftC01>((double)m_tap_flyoff_count, 0f, this.ScreenPosition);
					break;
			}
		}

		if (m_world_object_building != null)
		{
			m_world_object_building.on_tap();
		}
	}

	private void on_house_tap_listener(BuildingHouse.TapInfo tap_info)
	{
		// The indicator is removed on any house tap, even one on another house, before the
		// ownership check.
		remove_tap_indicator();

		if (Building != tap_info.House)
		{
			return;
		}

		// Crate keys, empire gold, premium and festival currencies get screen flyoffs and return
		// early. All other resources fall through to a text flyoff.
		if (tap_info.PlayerResourceType == PlayerResourceType.CrateKey)
		{
			FlyoffManager.show_resource_flyoffs<FlyoffScreenCrateKey>((double)tap_info.Amount, 0f, this.ScreenPosition);
			return;
		}

		if (tap_info.PlayerResourceType == PlayerResourceType.CurrencyGoldEmpire)
		{
			FlyoffManager.show_resource_flyoffs<FlyoffScreenCurrencyGoldEmpire>((double)tap_info.Amount, 0f, this.ScreenPosition);
			return;
		}

		if (tap_info.PlayerResourceType == PlayerResourceType.CurrencyPremium)
		{
			FlyoffManager.show_resource_flyoffs<FlyoffScreenCurrencyPremium>((double)tap_info.Amount, 0f, this.ScreenPosition);
			return;
		}

		if (PlayerResourceManager.is_currency_festival(tap_info.PlayerResourceType))
		{
			FlyoffManager.show_resource_flyoffs<FlyoffScreenCurrencyFestival>((double)tap_info.Amount, 0f, this.ScreenPosition, false, false);
			return;
		}

		LuckyEventType lucky_event_current = LuckyEventManager.CurrentLuckyEventType;
		string text = StringDefinitions.build_string(tap_info.PlayerResourceType, tap_info.Amount, 1, 2, true);

		// Text priority: lucky critical, lucky income (non-critical only), then Midas, critical
		// and plain. Each of these has an advisor variant. For example, a critical,
		// advisor-boosted tap with no lucky event and a negative Midas tier gets the critical-hit
		// advisor text.
		if (lucky_event_current == LuckyEventType.TapCrit && tap_info.IsCritical)
		{
			this.show_flyoff_text<FlyoffBuildingTextCriticalHitLuckyEvent>(text, m_tap_flyoff_anchor);
		}
		else if (lucky_event_current == LuckyEventType.TapIncome && !tap_info.IsCritical)
		{
			this.show_flyoff_text<FlyoffBuildingTextLuckyEvent>(text, m_tap_flyoff_anchor);
		}
		else if (TapManager.MidasTierCurrent >= 0)
		{
			if (tap_info.IsCritical)
			{
				if (tap_info.IsAffectedByAdvisors)
				{
					this.show_flyoff_text<FlyoffBuildingTextCriticalHitMidasTapAdvisor>(text, m_tap_flyoff_anchor);
				}
				else
				{
					this.show_flyoff_text<FlyoffBuildingTextCriticalHitMidasTap>(text, m_tap_flyoff_anchor);
				}
			}
			else if (tap_info.IsAffectedByAdvisors)
			{
				this.show_flyoff_text<FlyoffBuildingTextMidasTapAdvisor>(text, m_tap_flyoff_anchor);
			}
			else
			{
				this.show_flyoff_text<FlyoffBuildingTextMidasTap>(text, m_tap_flyoff_anchor);
			}
		}
		else if (tap_info.IsCritical)
		{
			if (tap_info.IsAffectedByAdvisors)
			{
				this.show_flyoff_text<FlyoffBuildingTextCriticalHitAdvisor>(text, m_tap_flyoff_anchor);
			}
			else
			{
				this.show_flyoff_text<FlyoffBuildingTextCriticalHit>(text, m_tap_flyoff_anchor);
			}
		}
		else if (tap_info.IsAffectedByAdvisors)
		{
			this.show_flyoff_text<FlyoffBuildingTextAdvisor>(text, m_tap_flyoff_anchor);
		}
		else
		{
			this.show_flyoff_text<FlyoffBuildingText>(text, m_tap_flyoff_anchor);
		}
	}

	/// <summary>
	/// Dropping the held effect lets the next maturation spawn a fresh one, and that one picks the
	/// lucky-event kind while the building is affected.
	/// </summary>
	private void on_lucky_event_accepted_listener(LuckyEvent lucky_event)
	{
		if (Building == null || !Building.IsAffectedByLuckyEvent)
		{
			return;
		}

		remove_maturation_effect();
	}

	private void on_lucky_event_available_listener(LuckyEvent lucky_event)
	{
		if (Building == null || lucky_event.Franchise != Building)
		{
			return;
		}

		FlyoffManager.show_flyoff<FlyoffScreenLuckyEvent>(new Choreography.Options{ BezierOptions = { Start = this.ScreenPosition } });
	}

	/// <summary>
	/// Only the kind of maturation effect is checked, not which building the completed event
	/// concerned.
	/// </summary>
	private void on_lucky_event_complete_listener(LuckyEventTimedEffect lucky_event_effect)
	{
		if (m_effect_maturation_type != VisualEffectMaturationType.LuckyEvent)
		{
			return;
		}

		remove_maturation_effect();
	}

	private void on_multi_upgrade_end_listener(BuildingBase building)
	{
		if (building != Building || m_effect_upgrade_multi == null)
		{
			return;
		}

		m_effect_upgrade_multi.stop();
	}

	/// <summary>
	/// Any multi-upgrade start stops this socket's looping effect, even when another building is
	/// upgrading. For its own building the socket then resumes the effect or spawns one. The as
	/// cast leaves the field null if the spawned effect is not looping.
	/// </summary>
	private void on_multi_upgrade_begin_listener(BuildingBase building)
	{
		if (m_effect_upgrade_multi != null)
		{
			m_effect_upgrade_multi.stop();
		}

		if (building != Building)
		{
			return;
		}

		if (m_effect_upgrade_multi == null)
		{
			m_effect_upgrade_multi = VisualEffectsManager.spawn_visual_effect(VisualEffectType.BuildingUpgradeMulti, m_world_object_anchor) as VisualEffectLooping;
		}
		else
		{
			m_effect_upgrade_multi.resume();
		}
	}

	private void on_single_upgrade_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
	{
		if (building != Building)
		{
			return;
		}

		if (m_effect_upgrade_multi != null)
		{
			m_effect_upgrade_multi.stop();
		}

		VisualEffectsManager.spawn_visual_effect(VisualEffectType.BuildingUpgradeSingle, m_world_object_anchor);
	}

	private void on_tap_idle_listener()
	{
		show_tap_indicator();
	}

	/// <summary>
	/// Forgetting finished effects makes later events spawn new ones instead of touching a finished
	/// one.
	/// </summary>
	private void on_visual_effect_complete_event(VisualEffectBase visual_effect)
	{
		if (visual_effect == m_effect_maturation)
		{
			m_effect_maturation = null;
		}
		else if (visual_effect == m_effect_upgrade_multi)
		{
			m_effect_upgrade_multi = null;
		}
	}

	#endregion

	#region Events

	/// <summary>
	/// Ignores taps on unpurchased buildings and on buildings in locked kingdoms. A franchise
	/// toggles its info widget and shows its name when expanding. A house in the kingdom its
	/// lineage is transitioning away from opens fast travel instead of being tapped.
	/// </summary>
	public void on_click()
	{
		if (Building == null || !Building.IsPurchased || !KingdomManager.is_kingdom_unlocked(Building.KingdomType))
		{
			return;
		}

		if (m_widget_building_info != null && Building.BuildingType == BuildingType.Franchise)
		{
			if (m_widget_building_info.IsExpanded)
			{
				m_widget_building_info.shrink();
			}
			else
			{
				m_widget_building_info.expand();
				this.show_building_name();
			}
		}

		if (Building.BuildingType == BuildingType.House)
		{
			if (KingdomManager.get_transition_away(Building.LineageType) == Building.KingdomType)
			{
				PopupManager.show<PopupFastTravel>();
				return;
			}

			(Building as BuildingHouse).on_tap();

			// Each house tap cancels coroutines on this component, then turns the expanded
			// collider on and has a delayed call turn it off after TAP_COLLIDER_RESET_DELAY
			// seconds.
			this.StopAllCoroutines();
			NGUITools.SetActive(m_expanded_collider, true);
			GameHelper.wait_to_call(this, () => NGUITools.SetActive(m_expanded_collider, false), TAP_COLLIDER_RESET_DELAY);

			if (TapManager.MidasTierCurrent >= 0)
			{
				// The last pointer position is converted into the 2D UI camera's world space so
				// the Midas effect appears where the tap landed.
				Vector3 location = UIManager.Camera2D.ScreenToWorldPoint(UICamera.lastEventPosition);
				VisualEffectsManager.spawn_visual_effect(VisualEffectType.MidasTap, location);
			}
		}

		if (m_world_object_building != null)
		{
			m_world_object_building.on_tap();
		}
	}
	#endregion

	/// <summary>
	/// Returns 0 when no transition animation can play: there is no purchased building, its kingdom
	/// is not transitioning, it is off screen, or there is no world object. Otherwise it returns
	/// the world object's own value.
	/// </summary>
	public float play_lineage_transition_animation()
	{
		if (Building == null || !Building.IsPurchased || !KingdomManager.is_transition(Building.KingdomType) || !this.IsOnScreen)
		{
			return 0f;
		}

		if (m_world_object_building == null)
		{
			return 0f;
		}

		return m_world_object_building.play_lineage_transition_animation();
	}

	public void populate(BuildingBase building)
	{
		// Effects and widgets from the previous building are cleared before the new one is bound.
		// A null building, or one without a valid world object id, hides the socket and also drops
		// the info widget.
		this.StopAllCoroutines();

		this.remove_building_name();
		this.remove_tap_indicator();
		this.remove_maturation_effect();
		this.remove_widget_building_milestone();

		this.Building = building;

		if (this.Building == null || !this.Building.WorldObjectID.IsValid)
		{
			NGUITools.SetActive(this.gameObject, false);
			this.remove_widget_building_info();
			return;
		}
		NGUITools.SetActive(this.gameObject, true);

		NGUITools.SetActive(m_display_empty, false);
		NGUITools.SetActive(m_expanded_collider, false);

		// The current world object is kept when it already has the right resource id. Otherwise it
		// goes back to the pool and a new one is created under the anchor.
		if (m_world_object_building != null && m_world_object_building.ResourceID != building.WorldObjectID)
		{
			m_world_object_building.return_to_pool();
			m_world_object_building = null;
		}

		if (m_world_object_building == null)
		{
			m_world_object_building = ResourceManager.create<WorldObjectBuilding>(building.WorldObjectID, m_world_object_anchor, true);
		}

		if (m_world_object_building != null)
		{
			m_world_object_building.gameObject.SetActive(true);
			set_building_visual();
		}

		// While the final lineage's kingdom is transitioning, the info widget, tap indicator and
		// refresh are skipped, and any existing info widget is left as it is.
		if (KingdomManager.IsActiveLineageFinal && KingdomManager.is_transition(Building.KingdomType))
		{
			return;
		}

		if (s_scroll_view == null)
		{
			s_scroll_view = NGUITools.FindInParents<UIScrollView>(m_transform);
		}

		if (m_widget_building_info == null)
		{
			m_widget_building_info = ResourceManager.create<WidgetMapBuildingInfo>(UIPrefabReferences.get_resrouce_id<WidgetMapBuildingInfo>(), m_widget_anchor, true);
			m_widget_building_info.assign_scroll_view(s_scroll_view);
		}

		m_widget_building_info.populate(this, m_building_info_anchor);

		// The indicator only appears here if tap idling is already in progress; later idles arrive
		// through on_tap_idle_listener.
		if (Building.IsPurchased && TapManager.IsTapIdling)
		{
			this.show_tap_indicator();
		}

		this.refresh();
	}

	/// <summary>
	/// Purchased houses keep no info widget, so refresh returns it to the pool, as it also does
	/// when no building is bound.
	/// </summary>
	public void refresh()
	{
		if (Building == null || (Building.BuildingType == BuildingType.House && (Building as BuildingHouse).IsPurchased))
		{
			this.remove_widget_building_info();
			return;
		}

		if (m_widget_building_info != null)
		{
			m_widget_building_info.refresh();
		}
	}

	/// <summary>
	/// Hiding always removes the tap indicator. Showing brings it back only while tap idling, and
	/// only if show_tap_indicator's checks pass.
	/// </summary>
	public void toggle_widgets(bool is_visible)
	{
		if (m_widget_building_info != null)
		{
			if (is_visible)
			{
				m_widget_building_info.show();
			}
			else
			{
				m_widget_building_info.hide();
			}
		}

		if (!is_visible)
		{
			remove_tap_indicator();
		}
		else if (TapManager.IsTapIdling)
		{
			show_tap_indicator();
		}
	}

	public void shrink_widgets()
	{
		if (IsInfoExpanded)
		{
			m_widget_building_info.shrink(false);
		}

		this.remove_tap_indicator();
	}

	/// <summary>
	/// Building must be set, because it is dereferenced whenever has_info_expanded does not cause
	/// an early false. Returns false for a missing or invalid upgrade info; otherwise it reports
	/// the mega or ordinary milestone flag.
	/// </summary>
	public bool is_ready_to_milestone(bool has_info_expanded, bool is_mega = false)
	{
		if (has_info_expanded && !IsInfoExpanded)
		{
			return false;
		}

		BuildingBase.UpgradeInfo upgrade_info = Building.get_upgrade_info();
		if (upgrade_info == null || !upgrade_info.IsValid)
		{
			return false;
		}

		return is_mega  ? upgrade_info.IsMegaMilestone : upgrade_info.IsMilestone;
	}

	public void show_building_name()
	{
		if (Building == null)
		{
			return;
		}

		if (m_widget_building_name == null)
		{
			// The name widget is created inactive and tied to this socket's transform; show then
			// receives the display name.
			m_widget_building_name = ResourceManager.create<WidgetMapBuildingName>(UIPrefabReferences.get_resrouce_id<WidgetMapBuildingName>(), m_widget_anchor, true);
			m_widget_building_name.populate(m_transform);
			NGUITools.SetActive(m_widget_building_name, false);
		}

		m_widget_building_name.show(this.Building.DisplayName);
	}

	private void remove_building_name()
	{
		if (m_widget_building_name != null)
		{
			m_widget_building_name.return_to_pool();
			m_widget_building_name = null;
		}
	}

	private void remove_maturation_effect()
	{
		// Only looping effects are stopped; any other maturation effect is just forgotten.
		if (m_effect_maturation != null && m_effect_maturation is VisualEffectLooping)
		{
			(m_effect_maturation as VisualEffectLooping).stop();
		}
		m_effect_maturation = null;
	}

	private void remove_widget_building_info()
	{
		if (m_widget_building_info != null)
		{
			m_widget_building_info.return_to_pool();
			m_widget_building_info = null;
		}
	}

	private void remove_widget_building_milestone()
	{
		if (m_widget_building_miletone != null)
		{
			m_widget_building_miletone.return_to_pool();
			m_widget_building_miletone = null;
		}
	}

	private void remove_tap_indicator()
	{
		if (m_widget_tap_indicator != null)
		{
			m_widget_tap_indicator.return_to_pool();
			m_widget_tap_indicator = null;
		}
	}

	private void show_building_milestone()
	{
		if (Building == null || Building.BuildingType != BuildingType.Franchise)
		{
			return;
		}

		if (m_widget_building_miletone == null)
		{
			m_widget_building_miletone = ResourceManager.create<WidgetMapBuildingMilestone>(UIPrefabReferences.get_resrouce_id<WidgetMapBuildingMilestone>(), m_widget_anchor, true);
			m_widget_building_miletone.populate(m_transform);
			NGUITools.SetActive(m_widget_building_miletone, false);
		}

		m_widget_building_miletone.show();
	}

	private void show_tap_indicator()
	{
		// At most one indicator exists at a time. It appears only for a purchased house whose
		// kingdom is unlocked and not transitioning, while no popup or tutorial is active.
		if (m_widget_tap_indicator != null || Building == null || Building.BuildingType != BuildingType.House || !Building.IsPurchased)
		{
			return;
		}

		if (KingdomManager.is_transition(Building.KingdomType))
		{
			return;
		}

		if (!KingdomManager.is_kingdom_unlocked(Building.KingdomType))
		{
			return;
		}

		if (PopupManager.is_any_active(false) || TutorialManager.is_any_active())
		{
			return;
		}

		m_widget_tap_indicator = ResourceManager.create<WidgetMapTapIndicator>(UIPrefabReferences.get_resrouce_id<WidgetMapTapIndicator>(), m_widget_anchor, true);
		m_widget_tap_indicator.populate(m_transform);
	}

	private void show_maturation_flyoff_text()
	{
		if (Time.time < m_maturation_flyoff_next_time)
		{
			return;
		}

		BuildingFranchise franchise = Building as BuildingFranchise;
		if (franchise == null)
		{
			return;
		}

		// Before full maturation (below 1) the text shows income per second; after that it shows
		// the full income.
		string income = StringDefinitions.build_string(franchise.CurrencySoftType, franchise.Maturation < 1 ? franchise.IncomePerSecond : franchise.Income, 0, 2, true);
		if (franchise.IsAffectedByLuckyEvent)
		{
			this.show_flyoff_text<FlyoffBuildingTextLuckyEvent>(income, m_transform);
		}
		else if (franchise.IsIncomeBoostedByAdvisor)
		{
			this.show_flyoff_text<FlyoffBuildingTextAdvisor>(income, m_transform);
		}
		else
		{
			this.show_flyoff_text<FlyoffBuildingText>(income, m_transform);
		}

		SoundManager.play_sound(SoundType.UIProductionCycle);
		m_maturation_flyoff_next_time = Time.time + INCOME_FLYOFF_COOLDOWN;
	}

	private void show_flyoff_text<T>(string text, Transform origin) where T : FlyoffBuildingText
	{
		m_flyoff_text_options.reset();
		m_flyoff_text_options.ShowDelay = 0f;
		m_flyoff_text_options.ChoreographyOrigin = origin;
		m_flyoff_text_options.Text = text;
		FlyoffManager.show_flyoff<T>(m_flyoff_text_options);
	}

	private void set_building_visual(bool is_instant = true)
	{
		if (Building == null || m_world_object_building == null)
		{
			return;
		}

		// Only franchises carry an active palette; every other building type uses the default one.
		PaletteType palette = Building.BuildingType == BuildingType.Franchise ? (Building as BuildingFranchise).ActivePalette : PaletteType.Default;

		m_world_object_building.set_visual(Building.VisualTier, palette, Building.IsPurchased, is_instant);
	}

	private void on_building_upgraded_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
	{
		if (building == Building && upgrade_info.IsMilestone && m_world_object_building != null)
		{
			// Visuals change instantly while off screen and animate while on screen. A milestone
			// whose Count differs from the building's Level shows the milestone widget; otherwise
			// a franchise shows its name.
			set_building_visual(!IsOnScreen);
			if (upgrade_info.Count != building.Level)
			{
				show_building_milestone();
			}
			else if (building.BuildingType == BuildingType.Franchise)
			{
				show_building_name();
			}
		}
	}

	private void on_building_rebuild_listener(BuildingBase building)
	{
		if (building == Building)
		{
			set_building_visual(!IsOnScreen);
		}
	}

	private void on_building_clear_listener(BuildingBase building)
	{
		if (building == Building && m_world_object_building != null)
		{
			// The palette is reset to default. Texts and flyoffs need the info widget; the traded
			// text and 50 prestige flyoffs from the widget appear only while on screen.
			m_world_object_building.set_visual(building.VisualTier, PaletteType.Default, building.IsPurchased, !IsOnScreen);

			if (m_widget_building_info == null)
			{
				return;
			}

			if (IsOnScreen)
			{
				this.show_flyoff_text<FlyoffBuildingTextTraded>(Localization.Get("LABEL_TRADED"), m_transform);

				switch (KingdomManager.ActiveCurrencyPrestige)
				{
					case PlayerResourceType.CurrencyPrestigeA:
						FlyoffManager.show_resource_flyoffs<FlyoffPopupCurrencyPrestigeA00>(50, 0f, m_widget_building_info.transform, false, false);
						break;
					case PlayerResourceType.CurrencyPrestigeB:
						FlyoffManager.show_resource_flyoffs<FlyoffPopupCurrencyPrestigeB00>(50, 0f, m_widget_building_info.transform, false, false);
						break;
					case PlayerResourceType.CurrencyPrestigeC:
						FlyoffManager.show_resource_flyoffs<FlyoffPopupCurrencyPrestigeC00>(50, 0f, m_widget_building_info.transform, false, false);
						break;
				}
			}

			m_widget_building_info.shrink(false);
			m_widget_building_info.refresh();
		}
	}

	private void on_rebuild_listener(PlayerResourceChangeData cost)
	{
		if (m_widget_building_info != null)
		{
			m_widget_building_info.refresh();
		}
	}

	/// <summary>
	/// On each enable the name widget goes back to the pool and the visuals are reapplied
	/// instantly.
	/// </summary>
	private void OnEnable()
	{
		remove_building_name();
		set_building_visual();
	}

	private void Awake()
	{
		// m_transform is set before subscribing because listeners, IsOnScreen and populate all
		// read it.
		m_transform = this.transform;

		AdvisorManager.on_advisor_activated_event += on_advisor_activated_listener;
		BuildingFranchise.on_franchise_maturation_event += on_franchise_maturation_listener;
		BuildingFranchise.on_franchise_palette_changed_event += on_franchise_palette_changed_listener;
		BuildingFranchise.on_franchise_tap_income_event += on_franchise_tap_income_listener;
		BuildingHouse.on_house_tap_event += on_house_tap_listener;
		BuildingManager.on_rebuild_event += on_rebuild_listener;
		BuildingBase.on_building_upgraded_event += on_building_upgraded_listener;
		BuildingBase.on_building_rebuild_event += on_building_rebuild_listener;
		BuildingBase.on_building_clear_event += on_building_clear_listener;
		LuckyEventManager.on_lucky_event_accepted_event += on_lucky_event_accepted_listener;
		LuckyEventManager.on_lucky_event_available_event += on_lucky_event_available_listener;
		LuckyEventManager.on_lucky_event_complete_event += on_lucky_event_complete_listener;
		TapManager.on_tap_idle_event += on_tap_idle_listener;
		VisualEffectBase.on_visual_effect_complete_event += on_visual_effect_complete_event;
		global::WidgetMapBuildingInfo.on_multi_upgrade_begin_event += on_multi_upgrade_begin_listener;
		global::WidgetMapBuildingInfo.on_multi_upgrade_end_event += on_multi_upgrade_end_listener;
		global::WidgetMapBuildingInfo.on_single_upgrade_event += on_single_upgrade_listener;
	}

}
