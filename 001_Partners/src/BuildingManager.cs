/*
 * Builds and runs the building economy: setup turns serialized house and franchise definitions
 * into one flat building list per lineage, and Update ticks the purchased buildings each frame to
 * pay soft currency. Income figures per lineage go into IncomeInfo objects, some summed each frame
 * and some kept in SaveSystem, and the static accessors and properties read them. setup must run
 * before any accessor, because every lookup indexes dictionaries that only setup fills. Prestige
 * goes through clear_buildings, which snapshots levels, and then an optional paid
 * rebuild_buildings that restores them. When the gap since the saved tick time passes a threshold,
 * every lineage is ticked and on_offline_income_event reports what was earned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton component that owns static per-lineage building state; the serialized definition lists
/// are reached through Data, and the editor methods rewrite them in place.
/// </summary>
public class BuildingManager : MonoBehaviourSingleton<BuildingManager> {
	public const string SPRITE_HOUSE = "IconHouse";

	private const string SAVE_KEY_PREVIOUS_SESSION_TIME = "BuildingManager::PreviousSessionTime";

	private const double SECONDS_THRESHOLD = 300d;

	#region Fields (Serialized)

	/// <summary>
	/// Franchise definitions grouped per lineage; setup_definitions sorts each group and fills in
	/// its income chain.
	/// </summary>
	[SerializeField] private List<BuildingDefinitionLineageFranchise> m_definitions_franchise;

	/// <summary>
	/// House definitions grouped per lineage; setup_definitions assigns their costs from a
	/// pipe-separated balance string.
	/// </summary>
	[SerializeField] private List<BuildingDefinitionLineageHouse> m_definitions_house;

	[SerializeField] private List<FranchiseCategoryDefinition> m_definitions_franchise_category;

	#endregion



	#region Fields (Static)

	/// <summary>
	/// Raised after a successful paid rebuild, with the price that was charged.
	/// </summary>
	public static event Action<PlayerResourceChangeData> on_rebuild_event = null;

	/// <summary>
	/// Raised with the seconds elapsed when Update takes the offline path and has a subscriber.
	/// </summary>
	public static event Action<double> on_offline_income_event = null;

	/// <summary>
	/// Flat list per lineage: each house sits at an index that is a multiple of 5, and franchises
	/// fill the slots between houses, so each kingdom is a five-slot block of one house and four
	/// franchises.
	/// </summary>
	private static Dictionary<LineageType, List<BuildingBase>> s_lineage_buildings =
		new Dictionary<LineageType, List<BuildingBase>>(2);

	/// <summary>
	/// Lazily filled cache of five-slot kingdom slices; entries hold the same building objects as
	/// s_lineage_buildings.
	/// </summary>
	private static Dictionary<KingdomType, List<BuildingBase>> s_kingdom_buildings =
		new Dictionary<KingdomType, List<BuildingBase>>(5);

	/// <summary>
	/// Lazily filled cache of the four franchise slots of each kingdom slice.
	/// </summary>
	private static Dictionary<KingdomType, List<BuildingFranchise>> s_kingdom_franchises =
		new Dictionary<KingdomType, List<BuildingFranchise>>(10);

	private static Dictionary<LineageType, IncomeInfo> s_lineage_income_info = new Dictionary<LineageType, IncomeInfo>();

	private static Dictionary<LineageType, double> s_offline_income = new Dictionary<LineageType, double>();

	/// <summary>
	/// Levels taken by clear_buildings for a later rebuild_buildings; null when there is nothing to
	/// restore.
	/// </summary>
	private static List<int> s_previous_levels = null;

	/// <summary>
	/// True until the first Update that gets past its guard; it forces the threshold to zero and
	/// enables the first-tick income checks.
	/// </summary>
	private static bool s_is_first_tick = true;

	/// <summary>
	/// Gap, in seconds, handed to the last offline income event.
	/// </summary>
	private static double s_seconds_offline = 0d;

	#endregion



	#region Static Properties

	public static Dictionary<LineageType, IncomeInfo> LineageIncomeInfo {
		get { return s_lineage_income_info; }
	}

	public static Dictionary<LineageType, double> OfflineIncome {
		get { return s_offline_income; }
	}

	public static double SecondsOffline {
		get { return s_seconds_offline; }
	}

	/// <summary>
	/// These properties read the active lineage's entry and so throw KeyNotFoundException if setup
	/// has not yet created it.
	/// </summary>
	public static double IncomePerSecond {
		get { return s_lineage_income_info[KingdomManager.ActiveLineage].IncomePerSecond; }
	}

	public static double IncomePerSecondNoAdvisors {
		get { return s_lineage_income_info[KingdomManager.ActiveLineage].IncomePerSecondNoAdvisors; }
	}

	public static double IncomePerSecondNoTimedBonus {
		get { return s_lineage_income_info[KingdomManager.ActiveLineage].IncomePerSecondNoTimedBonus; }
	}

	public static double MaxIncomePerSecond {
		get { return s_lineage_income_info[KingdomManager.ActiveLineage].MaxIncomePerSecond; }
	}

	public static double MaxIncomePerSecondNoTimedBonus {
		get { return s_lineage_income_info[KingdomManager.ActiveLineage].MaxIncomePerSecondNoTimedBonus; }
	}

	/// <summary>
	/// Persisted time of the last completed tick; with no save it falls back to the current time,
	/// so a first-ever session measures a gap of about zero.
	/// </summary>
	private static double PreviousTickTime {
		get { return SaveSystem.get_double(SAVE_KEY_PREVIOUS_SESSION_TIME, Main.CurrentTime); }
		set { SaveSystem.set_double(SAVE_KEY_PREVIOUS_SESSION_TIME, value); }
	}

	#endregion



	#region Static Methods (Public - Util)

	/// <summary>
	/// Case-insensitive enum parse; null, empty or unknown text gives Invalid instead of an
	/// exception, and a numeric string is accepted by Enum.Parse as a raw value.
	/// </summary>
	public static FranchiseType get_franchise_type(string franchise_type_string) {
		if (string.IsNullOrEmpty(franchise_type_string)) {
			return FranchiseType.Invalid;
		}

		try {
			return (FranchiseType) Enum.Parse(typeof(FranchiseType), franchise_type_string, true);
		} catch (Exception) { }

		return FranchiseType.Invalid;
	}

	#endregion

	#region Static Methods (Public)

	public static double get_income_per_second(LineageType lineage_type) {
		if (lineage_type == LineageType.Invalid) {
			return 0d;
		}

		return s_lineage_income_info[lineage_type].IncomePerSecond;
	}

	public static double get_income_per_second_no_timed_bonus(LineageType lineage_type) {
		if (lineage_type == LineageType.Invalid) {
			return 0d;
		}

		return s_lineage_income_info[lineage_type].IncomePerSecondNoTimedBonus;
	}

	public static int get_num_buildings(LineageType lineage_type) {
		if (lineage_type == LineageType.Invalid) {
			return 0;
		}

		return s_lineage_buildings[lineage_type].Count;
	}

	/// <summary>
	/// Highest level among franchises only; houses and null slots are ignored, and 0 comes back
	/// when no franchise has a level.
	/// </summary>
	public static int get_max_level(LineageType lineage_type) {
		if (lineage_type == LineageType.Invalid) {
			return 0;
		}

		int max_level = 0;

		List<BuildingBase> buildings = s_lineage_buildings[lineage_type];
		for (int i = 0; i < buildings.Count; i++) {
			BuildingBase building = buildings[i];
			if (building == null || building.BuildingType != BuildingType.Franchise) {
				continue;
			}

			if (building.Level > max_level) {
				max_level = building.Level;
			}
		}

		return max_level;
	}

	/// <summary>
	/// Largest AffectingAdvisors count on any franchise that has at least one level.
	/// </summary>
	public static int get_max_affecting_advisors_count(LineageType lineage_type) {
		if (lineage_type == LineageType.Invalid) {
			return 0;
		}

		int max_count = 0;

		List<BuildingBase> buildings = s_lineage_buildings[lineage_type];
		for (int i = 0; i < buildings.Count; i++) {
			BuildingFranchise franchise = buildings[i] as BuildingFranchise;
			if (franchise == null || franchise.Level <= 0) {
				continue;
			}

			if (franchise.AffectingAdvisors.Count > max_count) {
				max_count = franchise.AffectingAdvisors.Count;
			}
		}

		return max_count;
	}

	/// <summary>
	/// Reads the persisted maximum, which Update raises whenever the summed income goes higher.
	/// </summary>
	public static double get_max_income_per_second(LineageType lineage_type) {
		return s_lineage_income_info[lineage_type].MaxIncomePerSecond;
	}

	public static double get_max_income_per_second_no_timed_bonus(LineageType lineage_type) {
		return s_lineage_income_info[lineage_type].MaxIncomePerSecondNoTimedBonus;
	}

	/// <summary>
	/// Builds every lineage's flat building list. Slots are created as nulls first so that houses
	/// and franchises can be placed by index. Example with 2 houses and 8 franchises: houses go to
	/// 0 and 5, franchises to 1–4 and then, skipping the occupied 5, to 6–9.
	/// </summary>
	public static void setup() {
		setup_definitions();

		int id_offset = 0;

		// Begins at the second entry of EnumList.LINEAGE_TYPE; the first entry never gets a list
		// or an IncomeInfo.
		for (int lineage_index = 1; lineage_index < EnumList.LINEAGE_TYPE.Length; lineage_index++) {
			LineageType lineage_type = EnumList.LINEAGE_TYPE[lineage_index];

			s_lineage_income_info[lineage_type] = new IncomeInfo(lineage_type);

			List<BuildingBase> buildings = new List<BuildingBase>(24);

			List<BuildingDefinitionHouse> definitions_house =
				Data.m_definitions_house.Find(x => x.LineageType == lineage_type).Definitions;
			List<BuildingDefinitionFranchise> definitions_franchise =
				Data.m_definitions_franchise.Find(x => x.LineageType == lineage_type).Definitions;

			// Pre-sizes the list with nulls so the indexed writes below stay in range.
			for (int index = 0; index < definitions_house.Count + definitions_franchise.Count; index++) {
				buildings.Add(null);
			}

			int building_index = 0;

			for (int i = 0; i < definitions_house.Count; i++) {
				// Houses take every fifth slot: 0, 5, 10…
				building_index = i * 5;

				BuildingHouse building = new BuildingHouse(definitions_house[i], building_index + id_offset);

				Statistics.patch_num_purchases(building);

				buildings[building_index] = building;
			}

			// Franchises start just after the first house and step past a house slot when they
			// reach one.
			building_index = 1;

			for (int i = 0; i < definitions_franchise.Count; i++) {
				if (buildings[building_index] != null) {
					building_index++;
				}

				BuildingFranchise building = new BuildingFranchise(definitions_franchise[i], building_index + id_offset);

				Statistics.patch_num_purchases(building);

				buildings[building_index] = building;

				building_index++;
			}

			s_lineage_buildings[lineage_type] = buildings;

			// Building IDs stay unique across lineages: a first lineage with 10 slots uses IDs 0–9
			// and the next starts at 10.
			id_offset += buildings.Count;
		}
	}

	/// <summary>
	/// Gives a cleared lineage its first house (slot 0) at level 1.
	/// </summary>
	public static void create_starter_buildings(LineageType lineage_type) {
		if (lineage_type == LineageType.Invalid) {
			return;
		}

		s_lineage_buildings[lineage_type][0].rebuild(1);
	}

	/// <summary>
	/// Paid prestige rebuild: it needs the snapshot from clear_buildings, with the same slot count
	/// as the active lineage, and it charges PremiumPrestigePrice before restoring anything, so a
	/// failed payment leaves both the buildings and the snapshot as they were.
	/// </summary>
	public static void rebuild_buildings() {
		List<BuildingBase> buildings = s_lineage_buildings[KingdomManager.ActiveLineage];
		// Levels are restored into the active lineage, so the snapshot must come from
		// clear_buildings on that same lineage; the count check only catches a size mismatch.
		if (s_previous_levels == null || s_previous_levels.Count != buildings.Count) {
			return;
		}

		PlayerResourceChangeData change_data = PlayerManager.PremiumPrestigePrice;
		if (!PlayerResourceManager.remove_amount(change_data, PlayerResourceSource.PrestigeRebuild)) {
			return;
		}

		for (int i = 0; i < buildings.Count; i++) {
			// Slots recorded at 0 were unpurchased or null before the clear and stay as they are.
			if (buildings[i] == null || s_previous_levels[i] == 0) {
				continue;
			}

			buildings[i].rebuild(s_previous_levels[i]);
		}

		// Dropping the snapshot makes the rebuild one-shot; a second call returns at the first
		// guard.
		s_previous_levels = null;

		if (on_rebuild_event != null) {
			on_rebuild_event(change_data);
		}
	}

	/// <summary>
	/// Prestige reset: it records each purchased building's level (0 for others) in
	/// s_previous_levels, clears every building and then recreates the starter house. Example:
	/// levels 1, 25 and unpurchased become the snapshot 1, 25, 0.
	/// </summary>
	public static void clear_buildings(LineageType lineage_type) {
		if (lineage_type == LineageType.Invalid) {
			return;
		}

		List<BuildingBase> buildings = s_lineage_buildings[lineage_type];

		s_previous_levels = new List<int>(buildings.Count);

		for (int i = 0; i < buildings.Count; i++) {
			s_previous_levels.Add(0);

			if (buildings[i] == null) {
				continue;
			}

			if (buildings[i].IsPurchased) {
				s_previous_levels[i] = buildings[i].Level;
			}

			buildings[i].clear();
		}

		// Runs after the clear, so slot 0 ends at level 1 even when it was recorded at a higher
		// level.
		create_starter_buildings(lineage_type);
	}

	/// <summary>
	/// First unpurchased building of the given type in the active lineage, or null.
	/// </summary>
	public static BuildingBase get_unpurchased_building(BuildingType building_type) {
		List<BuildingBase> buildings = get_active_buildings();
		for (int i = 0; i < buildings.Count; i++) {
			if (buildings[i].BuildingType != building_type) {
				continue;
			}

			if (buildings[i] != null && !buildings[i].IsPurchased) {
				return buildings[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Walks only the house slots (step 5) and returns the first unpurchased house whose upgrade
	/// info is valid. When include_first_franchise is set, the franchise slot right after it must
	/// be valid too, unless that slot lies past the end of the list.
	/// </summary>
	public static BuildingHouse get_affordable_house(LineageType lineage_type, bool include_first_franchise = true) {
		if (lineage_type == LineageType.Invalid) {
			return null;
		}

		List<BuildingBase> buildings = s_lineage_buildings[lineage_type];
		for (int i = 0; i < buildings.Count; i += 5) {
			if (buildings[i].BuildingType != BuildingType.House) {
				continue;
			}

			BuildingHouse house = buildings[i] as BuildingHouse;
			if (house == null || house.IsPurchased) {
				continue;
			}

			if (!house.get_upgrade_info().IsValid) {
				continue;
			}

			// The first franchise of a kingdom sits one slot after its house.
			int index_franchise = i + 1;
			if (!include_first_franchise || !buildings.is_index_valid(index_franchise)) {
				return house;
			}

			BuildingFranchise franchise = buildings[index_franchise] as BuildingFranchise;
			if (franchise.get_upgrade_info().IsValid) {
				return house;
			}
		}

		return null;
	}

	/// <summary>
	/// Same test as the lineage overload, for one kingdom's cached slice; ComingSoon and Invalid
	/// kingdoms give null.
	/// </summary>
	public static BuildingHouse get_affordable_house(KingdomType kingdom_type, bool include_first_franchise = true) {
		if (kingdom_type == KingdomType.Invalid || kingdom_type == KingdomType.ComingSoon) {
			return null;
		}

		BuildingHouse house = get_house(kingdom_type);
		if (house == null || house.IsPurchased) {
			return null;
		}

		if (!house.get_upgrade_info().IsValid) {
			return null;
		}

		if (!include_first_franchise) {
			return house;
		}

		List<BuildingFranchise> franchises = get_franchises(kingdom_type);
		if (!franchises.is_index_valid(0)) {
			return house;
		}

		if (franchises[0].get_upgrade_info().IsValid) {
			return house;
		}

		return null;
	}

	/// <summary>
	/// Counts purchased franchises in the active lineage whose next upgrade is a milestone and
	/// whose IsValid flag equals is_valid, so true and false split the milestone franchises into
	/// two groups.
	/// </summary>
	public static int get_num_milestones(bool is_valid) {
		int num_milestones = 0;

		List<BuildingBase> buildings = get_active_buildings();
		for (int i = 0; i < buildings.Count; i++) {
			if (buildings[i].BuildingType != BuildingType.Franchise) {
				continue;
			}

			BuildingFranchise franchise = buildings[i] as BuildingFranchise;
			if (franchise == null || !franchise.IsPurchased) {
				continue;
			}

			BuildingBase.UpgradeInfo upgrade_info = franchise.get_upgrade_info();
			if (upgrade_info.IsMilestone && upgrade_info.IsValid == is_valid) {
				num_milestones++;
			}
		}

		return num_milestones;
	}

	/// <summary>
	/// True as soon as any purchased franchise in the active lineage has a valid upgrade; houses
	/// are not considered.
	/// </summary>
	public static bool can_upgrade_anything() {
		List<BuildingBase> buildings = get_active_buildings();
		for (int i = 0; i < buildings.Count; i++) {
			if (buildings[i].BuildingType != BuildingType.Franchise) {
				continue;
			}

			BuildingFranchise franchise = buildings[i] as BuildingFranchise;
			if (franchise == null || !franchise.IsPurchased) {
				continue;
			}

			if (franchise.get_upgrade_info().IsValid) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Empty string when no category definition matches.
	/// </summary>
	public static string get_sprite_for_franchise_category(FranchiseCategory franchise_category) {
		FranchiseCategoryDefinition definition =
			Data.m_definitions_franchise_category.Find(x => x.FranchiseCategory == franchise_category);

		return definition != null ? definition.SpriteName : string.Empty;
	}

	/// <summary>
	/// Finds the lineage that owns the franchise type, then searches that lineage's definitions for
	/// the type's icon; empty string when nothing matches.
	/// </summary>
	public static string get_sprite_for_franchise_type(FranchiseType franchise_type) {
		LineageType lineage_type = KingdomManager.get_lineage_type(franchise_type);
		List<BuildingDefinitionLineageFranchise> list_lineage = Data.m_definitions_franchise;
		for (int lineage_index = 0; lineage_index < list_lineage.Count; lineage_index++) {
			BuildingDefinitionLineageFranchise definitions_lineage = list_lineage[lineage_index];
			if (definitions_lineage.LineageType != lineage_type) {
				continue;
			}

			List<BuildingDefinitionFranchise> list_definitions = definitions_lineage.Definitions;
			for (int i = 0; i < list_definitions.Count; i++) {
				BuildingDefinitionFranchise definitions = list_definitions[i];
				if (definitions.FranchiseType == franchise_type) {
					return definitions.SpriteIcon;
				}
			}
		}

		return string.Empty;
	}

	#endregion

	#region Static Methods (Public - Accessors)

	/// <summary>
	/// Counts purchased, non-null buildings of one type in a lineage; 0 for Invalid.
	/// </summary>
	public static int get_purchased_count(BuildingType building_type, LineageType lineage_type) {
		if (lineage_type == LineageType.Invalid) {
			return 0;
		}

		int count = 0;
		List<BuildingBase> buildings = s_lineage_buildings[lineage_type];
		for (int i = 0; i < buildings.Count; i++) {
			var building = buildings[i];
			if (building != null && building.BuildingType == building_type && building.IsPurchased) {
				count++;
			}
		}

		return count;
	}

	public static int get_purchased_count(KingdomType kingdom_type) {
		List<BuildingBase> buildings = get_buildings(kingdom_type);
		int num_purchased = 0;
		for (int i = 0; i < buildings.Count; i++) {
			if (buildings[i] != null && buildings[i].IsPurchased) {
				num_purchased++;
			}
		}

		return num_purchased;
	}

	/// <summary>
	/// Highest level among buildings of the given type in the lineage; Invalid lineage or type
	/// gives 0.
	/// </summary>
	public static int get_highest_level(LineageType lineage_type, BuildingType building_type) {
		if (lineage_type == LineageType.Invalid || building_type == BuildingType.Invalid) {
			return 0;
		}

		int level = 0;

		List<BuildingBase> buildings = s_lineage_buildings[lineage_type];
		for (int i = 0; i < buildings.Count; i++) {
			BuildingBase building = buildings[i];
			if (building.BuildingType == building_type) {
				level = Math.Max(level, building.Level);
			}
		}

		return level;
	}

	/// <summary>
	/// Returns a kingdom's five-slot slice, built once and cached. The slice starts at
	/// KingdomManager.get_house_index and is cut short at the end of the lineage list. It must be
	/// first requested after setup, because the cache keeps references to the lists setup created.
	/// </summary>
	public static List<BuildingBase> get_buildings(KingdomType kingdom_type) {
		List<BuildingBase> buildings = null;
		if (s_kingdom_buildings.TryGetValue(kingdom_type, out buildings)) {
			return buildings;
		}

		// Five slots per kingdom: one house followed by four franchises, matching the layout setup
		// writes.
		int num_buildings_per_kingdom = 5;
		buildings = new List<BuildingBase>(num_buildings_per_kingdom);

		LineageType lineage_type = KingdomManager.get_lineage_type(kingdom_type);
		// A kingdom without a lineage gets an empty list that is not cached, so later calls build
		// it again.
		if (lineage_type == LineageType.Invalid) {
			return buildings;
		}

		int kingdom_start_index = KingdomManager.get_house_index(kingdom_type);
		for (int i = kingdom_start_index; i < kingdom_start_index + num_buildings_per_kingdom && i < s_lineage_buildings[lineage_type].Count; i++) {
			buildings.Add(s_lineage_buildings[lineage_type][i]);
		}

		// The slice holds references to the lineage's building objects, so level and purchase
		// changes show through without rebuilding the cache.
		s_kingdom_buildings[kingdom_type] = buildings;

		return buildings;
	}

	/// <summary>
	/// Slots 1 onward of the kingdom slice, each cast to BuildingFranchise (null when a slot holds
	/// another type); cached per kingdom.
	/// </summary>
	public static List<BuildingFranchise> get_franchises(KingdomType kingdom_type) {
		List<BuildingFranchise> franchises = null;
		if (s_kingdom_franchises.TryGetValue(kingdom_type, out franchises)) {
			return franchises;
		}

		franchises = new List<BuildingFranchise>(4);

		List<BuildingBase> buildings = get_buildings(kingdom_type);
		// Slot 0 is the kingdom's house and is left out.
		for (int i = 1; i < buildings.Count; i++) {
			franchises.Add(buildings[i] as BuildingFranchise);
		}

		s_kingdom_franchises[kingdom_type] = franchises;

		return franchises;
	}

	/// <summary>
	/// Maps the franchise type to its kingdom and scans that kingdom's four franchise slots; null
	/// when none matches.
	/// </summary>
	public static BuildingFranchise get_franchise(FranchiseType franchise_type) {
		KingdomType kingdom_type = KingdomManager.get_kingdom_type(franchise_type);
		List<BuildingFranchise> franchises = get_franchises(kingdom_type);
		for (int i = 0; i < franchises.Count; i++) {
			BuildingFranchise franchise = franchises[i];
			if (franchise == null) {
				continue;
			}

			if (franchise.FranchiseType == franchise_type) {
				return franchise;
			}
		}

		return null;
	}

	/// <summary>
	/// Slot 0 of the kingdom slice as a house, or null for an empty slice.
	/// </summary>
	public static BuildingHouse get_house(KingdomType kingdom_type) {
		List<BuildingBase> buildings = get_buildings(kingdom_type);
		return buildings.Count > 0 ? buildings[0] as BuildingHouse : null;
	}

	/// <summary>
	/// Houses in the order KingdomManager.KINGDOMS lists the kingdoms; kingdoms without one are
	/// left out, so the result can be shorter than the kingdom list.
	/// </summary>
	public static List<BuildingHouse> get_houses(LineageType lineage_type) {
		List<KingdomType> kingdom_types = KingdomManager.KINGDOMS[lineage_type];
		List<BuildingHouse> houses = new List<BuildingHouse>(kingdom_types.Count);
		for (int i = 0; i < kingdom_types.Count; i++) {
			BuildingHouse house = get_house(kingdom_types[i]);
			if (house != null) {
				houses.Add(house);
			}
		}

		return houses;
	}

	#endregion

	#region Static Methods (Private)

	/// <summary>
	/// Flat list of the lineage KingdomManager reports as active; it throws if setup has not
	/// created it.
	/// </summary>
	private static List<BuildingBase> get_active_buildings() {
		return s_lineage_buildings[KingdomManager.ActiveLineage];
	}

	/// <summary>
	/// Prepares all franchise definition groups and then all house groups, sorting them and filling
	/// in incomes and costs before setup builds any building from them.
	/// </summary>
	private static void setup_definitions() {
		List<BuildingDefinitionLineageFranchise> list_franchise = Data.m_definitions_franchise;
		for (int i = 0; i < list_franchise.Count; i++) {
			BuildingDefinitionLineageFranchise lineage = list_franchise[i];
			setup_definitions(lineage.Definitions, lineage.LineageType);
		}

		List<BuildingDefinitionLineageHouse> list_house = Data.m_definitions_house;
		for (int i = 0; i < list_house.Count; i++) {
			BuildingDefinitionLineageHouse lineage = list_house[i];
			setup_definitions(lineage.Definitions, lineage.LineageType);
		}
	}

	/// <summary>
	/// Release builds drop definitions tagged with an Invalid lineage. After the sort by weight,
	/// list order fixes the income chain, so reordering weights changes every later income.
	/// </summary>
	private static void setup_definitions(List<BuildingDefinitionFranchise> definitions, LineageType lineage_type) {
		if (DebugManager.IsReleaseBuild) {
			definitions.RemoveAll(x => x.LineageType == LineageType.Invalid);
		}

		if (definitions.Count == 0) {
			return;
		}

		// Sorting has to come before the chain below, since each income is derived from the one
		// before it in list order.
		SortingHelper.sort(definitions, SortType.Weight);

		double income_per_second = GameHelperTycoon.get_float(ABVariables.GAME_BALANCE_FRANCHISE_INCOME_BASE, lineage_type);

		// We start from a known initial income, the first tier:
		definitions[0].setup(0, income_per_second);

		// then we calculate the remaining incomes:
		for (int i = 1; i < definitions.Count; i++) {
			double incomeCoefficient = GameHelperTycoon.get_float(ABVariables.GAME_BALANCE_FRANCHISE_INCOME_COEFFICIENT, lineage_type);
			// Each tier scales the previous income by the ratio of maturation times and by the
			// balance coefficient. Example: base 1, coefficient 2, maturations 10 then 20 give 2 ×
			// 20 × (1 / 10) = 4 for the second tier.
			income_per_second = incomeCoefficient * definitions[i].MaturationBase * (income_per_second / definitions[i - 1].MaturationBase);
			definitions[i].setup(i, income_per_second);
		}
	}

	/// <summary>
	/// Gives each sorted house its cost from a pipe-separated balance string, by position.
	/// </summary>
	private static void setup_definitions(List<BuildingDefinitionHouse> definitions, LineageType lineage_type) {
		if (DebugManager.IsReleaseBuild) {
			definitions.RemoveAll(x => x.LineageType == LineageType.Invalid);
		}

		SortingHelper.sort(definitions, SortType.Weight);

		ABVariableString string_costs_house = GameHelperTycoon.get_abv_string(ABVariables.GAME_BALANCE_HOUSE_COSTS, lineage_type);

		// Example: "100|2500|abc" sets costs for the first two houses and stops at the third,
		// leaving that house and any after it without a cost from this pass.
		string[] costs = string_costs_house.Value.Split('|');
		for (int i = 0; i < definitions.Count; i++) {
			// Fewer costs than definitions is allowed; the remaining houses are simply skipped.
			if (!costs.is_index_valid(i)) {
				break;
			}

			double cost = 0;
			if (!double.TryParse(costs[i], out cost)) {
				break;
			}

			definitions[i].setup(cost);
		}
	}

	#endregion

	#region Static Methods (Editor - Debug)

	/// <summary>
	/// The Conditional attributes remove calls to this method unless DEBUG or UNITY_EDITOR is
	/// defined. It buys one level of every unpurchased building in the active lineage, building
	/// each upgrade info with the final flag set to true.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void debug_unlock_all() {
		List<BuildingBase> buildings = get_active_buildings();
		for (int i = 0; i < buildings.Count; i++) {
			if (buildings[i] == null || buildings[i].IsPurchased) {
				continue;
			}

			// Passed by ref so get_upgrade_info can fill in an instance for upgrade.
			BuildingBase.UpgradeInfo upgrade_info = null;
			buildings[i].get_upgrade_info(ref upgrade_info, 1, true);

			buildings[i].upgrade(upgrade_info);
		}
	}

	/// <summary>
	/// Compiled in only under UNITY_EDITOR or DEBUG. It walks purchased franchises from the last
	/// slot down to slot 1 and upgrades each straight to the level of a target tier.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
	public static void debug_next_milestone_tier() {
		List<BuildingBase> buildings = get_active_buildings();

		int next_tier = 0;

		// The downward walk stops before slot 0, which holds a house.
		for (int i = buildings.Count - 1; i > 0; i--) {
			if (buildings[i] == null || (buildings[i].BuildingType != BuildingType.Franchise)
			                         || !buildings[i].IsPurchased) {
				continue;
			}

			// The target tier carries over between buildings and only grows, apart from the clamp.
			// Example: a last franchise at tier 2 gets target 3; the next one down gets at least
			// 4, or the highest tier index if that is smaller.
			next_tier++;
			next_tier = Mathf.Max(next_tier, buildings[i].Tier + 1);
			next_tier = Mathf.Min(next_tier, buildings[i].DefinitionBase.TiersBase.Length - 1);

			// Levels still needed to reach the target tier's level from the current level.
			int levels_required = buildings[i].DefinitionBase.TiersBase[next_tier].Level - buildings[i].Level;
			BuildingBase.UpgradeInfo upgrade_info = null;
			buildings[i].get_upgrade_info(ref upgrade_info, levels_required, true);

			buildings[i].upgrade(upgrade_info);
		}
	}

	#endregion

	#region Methods (Editor)

	public override void editor_validate() { }

	/// <summary>
	/// Editor-only clean-up of the serialized lists: each definition is moved into the group that
	/// matches its own lineage, and groups are sorted, with optional renaming of asset prefixes.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void editor_validate(bool validate_filenames) {
		if (validate_filenames) {
			GameHelperTycoon.set_asset_database_dirty();
		}

		m_definitions_franchise_category.ForEach(x => { });

		m_definitions_franchise_category.Sort((x, y) => x.FranchiseCategory.CompareTo(y.FranchiseCategory));

		// Each group copies in definitions from the other groups that belong to its lineage.
		// Example: a B-lineage entry found in group A is added to group B here and then removed
		// from A by the RemoveAll below.
		m_definitions_franchise.Sort((x, y) => x.LineageType.CompareTo(y.LineageType));
		for (int i = 0; i < m_definitions_franchise.Count; i++) {
			for (int j = 0; j < m_definitions_franchise.Count; j++) {
				if (m_definitions_franchise[i] != m_definitions_franchise[j]) {
					m_definitions_franchise[i].Definitions.AddRange(m_definitions_franchise[j].Definitions.FindAll(x => x.LineageType == m_definitions_franchise[i].LineageType));
				}
			}
		}

		for (int i = 0; i < m_definitions_house.Count; i++) {
			for (int j = 0; j < m_definitions_house.Count; j++) {
				if (m_definitions_house[i] != m_definitions_house[j]) {
					m_definitions_house[i].Definitions.AddRange(m_definitions_house[j].Definitions.FindAll(x => x.LineageType == m_definitions_house[i].LineageType));
				}
			}
		}

		// Drops entries that belong to another lineage, together with those whose UniqueID is the
		// "DELETE_ME" marker, and then orders franchises by FranchiseType and houses by
		// KingdomType.
		for (int i = 0; i < m_definitions_franchise.Count; i++) {
			m_definitions_franchise[i].Definitions.RemoveAll(x => x.LineageType != m_definitions_franchise[i].LineageType || x.UniqueID == "DELETE_ME");
			m_definitions_franchise[i].Definitions.Sort((x, y) => x.FranchiseType.CompareTo(y.FranchiseType));
		}

		for (int i = 0; i < m_definitions_house.Count; i++) {
			m_definitions_house[i].Definitions.RemoveAll(x => x.LineageType != m_definitions_house[i].LineageType || x.UniqueID == "DELETE_ME");
			m_definitions_house[i].Definitions.Sort((x, y) => x.KingdomType.CompareTo(y.KingdomType));
		}

		// Only with validate_filenames set: asset name prefixes gain an underscore, so for example
		// "MHouse_" becomes "M_House_".
		if (validate_filenames) {
			GameHelperTycoon.rename_all_assets("MFranchise_", "M_Franchise_");
			GameHelperTycoon.rename_all_assets("TFranchise_", "T_Franchise_");

			GameHelperTycoon.rename_all_assets("MHouse_", "M_House_");
			GameHelperTycoon.rename_all_assets("THouse_", "T_House_");
		}
	}

	/// <summary>
	/// Flattens every lineage's franchise definitions into one new list; the lists themselves are
	/// not copied.
	/// </summary>
	public List<BuildingDefinitionFranchise> editor_fetch_all_definitions_franchise() {
		List<BuildingDefinitionFranchise> list_all = new List<BuildingDefinitionFranchise>(100);

		for (int i = 0; i < m_definitions_franchise.Count; i++) {
			list_all.AddRange(m_definitions_franchise[i].Definitions);
		}

		return list_all;
	}

	#endregion

	#region Methods (Updating)

	/// <summary>
	/// Income figures for one lineage. The three IncomePerSecond sums and PreviousTickDelta live in
	/// memory and are rebuilt by every Update that ticks the lineage; the maxima and the
	/// previous-tick values are read from and written to SaveSystem under lineage-tagged keys.
	/// </summary>
	public class IncomeInfo {
		private const string SAVE_KEY_MAX_INCOME_PER_SECOND = "BuildingManager::MaxIncomePerSecond{0}";

		private const string SAVE_KEY_MAX_INCOME_PER_SECOND_NO_TIMED_BONUS = "BuildingManager::MaxIncomePerSecondNoTimedBonus{0}";

		private const string SAVE_KEY_PREVIOUS_TICK_BALANCE = "BuildingManager::PreviousSessionBalance{0}";

		private const string SAVE_KEY_PREVIOUS_TICK_INCOME_PER_SECOND = "BuildingManager::PreviousTickIncomePerSecond{0}";

		/// <summary>
		/// Keys are formatted once in the constructor from the lineage's cached enum name.
		/// </summary>
		private string m_save_key_max_income_per_second;

		private string m_save_key_max_income_per_second_no_timed_bonus;

		private string m_save_key_previous_tick_balance;

		private string m_save_key_previous_tick_income_per_second;

		public LineageType LineageType {
			get;
			private set;
		}

		/// <summary>
		/// Summed over franchises by Update and capped just below double.MaxValue.
		/// </summary>
		public double IncomePerSecond { get; set; }

		public double IncomePerSecondNoAdvisors { get; set; }

		public double IncomePerSecondNoTimedBonus { get; set; }

		public double PreviousTickDelta { get; set; }

		/// <summary>
		/// Each get and set goes straight to SaveSystem; 0 when nothing is stored.
		/// </summary>
		public double MaxIncomePerSecond {
			get { return SaveSystem.get_double(m_save_key_max_income_per_second, 0); }
			set { SaveSystem.set_double(m_save_key_max_income_per_second, value); }
		}

		public double MaxIncomePerSecondNoTimedBonus {
			get { return SaveSystem.get_double(m_save_key_max_income_per_second_no_timed_bonus, 0); }
			set { SaveSystem.set_double(m_save_key_max_income_per_second_no_timed_bonus, value); }
		}

		public double PreviousTickBalance {
			get { return SaveSystem.get_double(m_save_key_previous_tick_balance, 0); }
			set { SaveSystem.set_double(m_save_key_previous_tick_balance, value); }
		}

		public double PreviousTickIncomePerSecond {
			get { return SaveSystem.get_double(m_save_key_previous_tick_income_per_second, 0); }
			set { SaveSystem.set_double(m_save_key_previous_tick_income_per_second, value); }
		}

		/// <summary>
		/// Builds the per-lineage save keys and then patches stored values from older key names
		/// into them. Keys formed with the deprecated lineage name are merged with the Max mode for
		/// the two maxima and with Min for the previous balance; PreviousTickIncomePerSecond gets
		/// no patch.
		/// </summary>
		public IncomeInfo(LineageType lineage_type) {
			LineageType = lineage_type;

			m_save_key_max_income_per_second = string.Format(SAVE_KEY_MAX_INCOME_PER_SECOND, EnumCache.LINEAGE_TYPE[lineage_type]);
			m_save_key_max_income_per_second_no_timed_bonus = string.Format(SAVE_KEY_MAX_INCOME_PER_SECOND_NO_TIMED_BONUS, EnumCache.LINEAGE_TYPE[lineage_type]);
			m_save_key_previous_tick_balance = string.Format(SAVE_KEY_PREVIOUS_TICK_BALANCE, EnumCache.LINEAGE_TYPE[lineage_type]);
			m_save_key_previous_tick_income_per_second = string.Format(SAVE_KEY_PREVIOUS_TICK_INCOME_PER_SECOND, EnumCache.LINEAGE_TYPE[lineage_type]);

			// Older saves held the Earth values under keys with no lineage tag; these are
			// copied across.
			if (lineage_type == LineageType.Earth) {
				SaveSystem.patch_double("BuildingManager::MaxIncomePerSecond", m_save_key_max_income_per_second, SavePatchType.CopyOld);
				SaveSystem.patch_double("BuildingManager::MaxIncomePerSecondNoTimedBonus", m_save_key_max_income_per_second_no_timed_bonus, SavePatchType.CopyOld);
				SaveSystem.patch_double("BuildingManager::PreviousSessionBalance", m_save_key_previous_tick_balance, SavePatchType.CopyOld);
			}

			SaveSystem.patch_double(string.Format(SAVE_KEY_MAX_INCOME_PER_SECOND, EnumCache.DEPRECATED_LINEAGE_TYPE[lineage_type]), m_save_key_max_income_per_second, SavePatchType.Max);
			SaveSystem.patch_double(string.Format(SAVE_KEY_MAX_INCOME_PER_SECOND_NO_TIMED_BONUS, EnumCache.DEPRECATED_LINEAGE_TYPE[lineage_type]), m_save_key_max_income_per_second_no_timed_bonus, SavePatchType.Max);
			SaveSystem.patch_double(string.Format(SAVE_KEY_PREVIOUS_TICK_BALANCE, EnumCache.DEPRECATED_LINEAGE_TYPE[lineage_type]), m_save_key_previous_tick_balance, SavePatchType.Min);
		}
	}

	/// <summary>
	/// Called only on the first tick. It returns at once when the franchise has no stored previous
	/// income or when its income matches that value, and otherwise classifies the change as up or
	/// down.
	/// </summary>
	private void validate_franchise_income(BuildingFranchise franchise) {
		if (franchise.PreviousTickIncomePerSecond <= 0) {
			return;
		}

		string balance_change_mode = null;
		if (franchise.IncomePerSecondNoTimedBonus > franchise.PreviousTickIncomePerSecond) {
			balance_change_mode = "UP";
		} else if (franchise.IncomePerSecondNoTimedBonus < franchise.PreviousTickIncomePerSecond) {
			balance_change_mode = "DOWN";
		} else {
			return;
		}
	}

	/// <summary>
	/// Lineage-level counterpart of validate_franchise_income, called once per ticked lineage on
	/// the first tick.
	/// </summary>
	private void validate_lineage_income(IncomeInfo income_info) {
		if (income_info.PreviousTickIncomePerSecond <= 0) {
			return;
		}

		string balance_change_mode = null;
		if (income_info.IncomePerSecondNoTimedBonus > income_info.PreviousTickIncomePerSecond) {
			balance_change_mode = "UP";
		} else if (income_info.IncomePerSecondNoTimedBonus < income_info.PreviousTickIncomePerSecond) {
			balance_change_mode = "DOWN";
		} else {
			return;
		}
	}

	/// <summary>
	/// Per-frame income step. It measures the gap since the persisted tick time, ticks purchased
	/// buildings, sums franchise income into IncomeInfo, pays the soft currency and saves the new
	/// tick time. It does nothing while paused, before game init, during prestige, or before the
	/// building dictionary exists.
	/// </summary>
	private void Update() {
		if (s_lineage_buildings == null || Main.IsPaused || !Main.IsGameInitialized || PlayerManager.IsPrestigeOccuring) {
			return;
		}

		// Zero on the first tick, so any gap at launch counts as offline time; later frames need
		// more than 300 seconds.
		double seconds_threshold = s_is_first_tick ? 0 : SECONDS_THRESHOLD;

		// When Main flags time cheating, the earlier of device time and game time is used;
		// negative gaps are clamped to 0.
		double current_time = Main.IsTimeCheater ? Math.Min(Main.CurrentTimeDevice, Main.CurrentTime) : Main.CurrentTime;
		double seconds_passed = Math.Max(0, current_time - PreviousTickTime);

		// A gap within the threshold ticks only the active lineage. A larger gap ticks as many
		// lineages as the dictionary holds, casting the integers 0, 1, … to LineageType in turn.
		int lineages_count = seconds_passed <= seconds_threshold ? 1 : s_lineage_buildings.Count;
		int lineage_index = lineages_count > 1 ? 0 : (int) KingdomManager.ActiveLineage;
		for (int li = lineage_index; li < lineage_index + lineages_count; li++) {
			LineageType lineage_type = (LineageType) li;

			double delta = 0d;

			IncomeInfo li_income_info = s_lineage_income_info[lineage_type];
			// In-memory figures are zeroed first because the loop below adds to them.
			li_income_info.IncomePerSecond = 0d;
			li_income_info.IncomePerSecondNoAdvisors = 0d;
			li_income_info.IncomePerSecondNoTimedBonus = 0d;
			li_income_info.PreviousTickDelta = 0d;

			List<BuildingBase> buildings = s_lineage_buildings[lineage_type];
			for (int i = 0, count = buildings.Count; i < count; i++) {
				BuildingBase building = buildings[i];
				if (building == null || !building.IsPurchased) {
					continue;
				}

				// Every purchased building, houses included, adds the amount its tick returns to
				// the lineage payout.
				delta += building.tick(current_time);

				if (building.BuildingType != BuildingType.Franchise) {
					continue;
				}

				BuildingFranchise franchise = buildings[i] as BuildingFranchise;
				if (franchise == null) {
					continue;
				}

				// Only franchises add to the per-second income figures.
				s_lineage_income_info[franchise.LineageType].IncomePerSecond += franchise.IncomePerSecond;
				s_lineage_income_info[franchise.LineageType].IncomePerSecondNoAdvisors += franchise.IncomePerSecondNoAdvisors;
				s_lineage_income_info[franchise.LineageType].IncomePerSecondNoTimedBonus += franchise.IncomePerSecondNoTimedBonus;

				if (s_is_first_tick && franchise.PreviousTickIncomePerSecond > 0) {
					validate_franchise_income(franchise);
				}

				// Franchises write their previous-tick data only when flagged dirty.
				if (franchise.IsPreviousDirty) {
					franchise.save_previous_tick();
				}
			}

			// Offline gaps scale the payout by the VIP coefficient. Example: delta 1000 with
			// coefficient 0.5 becomes 1500. An already huge delta is left unscaled.
			if (seconds_passed > seconds_threshold && delta < 1e+308) {
				delta += delta * VIPManager.CoefficientOfflineIncome;
			}

			// Values are capped at 1e+308, just below double.MaxValue, so later sums stay finite.
			li_income_info.PreviousTickDelta = Math.Min(1e+308, delta);
			li_income_info.IncomePerSecond = Math.Min(li_income_info.IncomePerSecond, 1e+308);
			li_income_info.IncomePerSecondNoAdvisors = Math.Min(li_income_info.IncomePerSecondNoAdvisors, 1e+308);
			li_income_info.IncomePerSecondNoTimedBonus = Math.Min(li_income_info.IncomePerSecondNoTimedBonus, 1e+308);

			// Persisted maxima only ever rise.
			if (li_income_info.IncomePerSecond > li_income_info.MaxIncomePerSecond) {
				li_income_info.MaxIncomePerSecond = li_income_info.IncomePerSecond;
			}

			if (li_income_info.IncomePerSecondNoTimedBonus > li_income_info.MaxIncomePerSecondNoTimedBonus) {
				li_income_info.MaxIncomePerSecondNoTimedBonus = li_income_info.IncomePerSecondNoTimedBonus;
			}

			if (s_is_first_tick) {
				validate_lineage_income(li_income_info);
			}

			PlayerResourceType resource_type = KingdomManager.CURRENCY_SOFT[lineage_type];
			// A maxed currency skips the payout and also the saved balance and income for this
			// lineage, but PreviousTickDelta is already set and still reaches the offline report.
			if (PlayerResourceManager.is_amount_maxed(resource_type)) {
				continue;
			}

			PlayerResourceManager.add_amount(resource_type, li_income_info.PreviousTickDelta, PlayerResourceSource.Franchise);

			// Stores the balance after payment, together with this tick's income, for comparison
			// on the next session's first tick.
			li_income_info.PreviousTickBalance = PlayerResourceManager.get_amount(KingdomManager.CURRENCY_SOFT[lineage_type]);
			li_income_info.PreviousTickIncomePerSecond = li_income_info.IncomePerSecondNoTimedBonus;
		}

		// Saved after every ticked lineage so the next frame measures its gap from now; the
		// first-tick flag goes false at the same time.
		PreviousTickTime = current_time;
		s_is_first_tick = false;

		// The offline report is built only when the gap reached the threshold and someone is
		// listening to the event.
		if (seconds_passed < seconds_threshold || on_offline_income_event == null) {
			return;
		}

		// Refilled from every IncomeInfo's PreviousTickDelta, so listeners see one amount per
		// lineage alongside SecondsOffline.
		s_offline_income.Clear();

		foreach (var pair in s_lineage_income_info) {
			s_offline_income[pair.Key] = pair.Value.PreviousTickDelta;
		}

		s_seconds_offline = seconds_passed;

		on_offline_income_event(seconds_passed);
	}

	#endregion



	#region Nested Types

	/// <summary>
	/// Serializable definition that maps a franchise category to a sprite name; the category enum
	/// provides its ID, display name and sort weight.
	/// </summary>
	[Serializable]
	public class FranchiseCategoryDefinition : DefinitionBase {
		#region Fields (Serialized)

		[SerializeField] private string m_sprite_name;

		[SerializeField] private FranchiseCategory m_franchise_category = global::FranchiseCategory.Invalid;

		#endregion



		#region Properties

		/// <summary>
		/// Before the game is initialized the display name falls back to the enum-derived ID, so no
		/// lookup in the name table happens that early.
		/// </summary>
		public override string DisplayName {
			get { return Main.IsGameInitialized ? StringDefinitions.DISPLAY_NAMES_FRANCHISE_CATEGORY[m_franchise_category] : UniqueID; }
		}

		public override string UniqueID {
			get { return EnumCache.FRANCHISE_CATEGORY[m_franchise_category]; }
		}

		/// <summary>
		/// The weight is always the enum's integer value; the setter ignores what it is given.
		/// </summary>
		public override int SortWeight {
			get { return (int) m_franchise_category; }
			set { }
		}

		public FranchiseCategory FranchiseCategory { get { return m_franchise_category; } }

		public string SpriteName { get { return m_sprite_name; } }

		#endregion
	}

	#endregion
}
