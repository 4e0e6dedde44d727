/*
 * Defines the abstract base for shop products, with a serialized variant, availability tracking
 * and the text for a purchase confirmation. Each refresh stores the current IsAvailable in
 * WasAvailable, so IsNewlyAvailable is true only while a product that is available now was not
 * available at the previous refresh.
 */
using System;
using UnityEngine;

public abstract class ProductShop : ProductStandard {
	public enum Variant {
		Invalid = -1,

		CurrencyPrestige = 1,
		MidasTap = 2,

		CurrencySoftOne = 10,
		CurrencySoftTwo = 11,

		IncomeMultiplierOne = 20,
		IncomeMultiplierTwo = 21,
		IncomeMultiplierThree = 22,
		IncomeMultiplierFour = 23,
		IncomeMultiplierFive = 24,
		IncomeMultiplierSix = 25,
		IncomeMultiplierSeven = 26,
		IncomeMultiplierEight = 27,

		CrateKeyOne = 30,
		CrateKeyTwo = 31,
		CrateKeyThree = 32,

		AdvisorOne = 40,
		AdvisorTwo = 41,
		AdvisorThree = 42,
		AdvisorFour = 43,
		AdvisorFive = 44,
		AdvisorSix = 45,
		AdvisorCustom = 49
	}

	[SerializeField] private Variant m_variant = Variant.Invalid;
	protected string m_confirm_title;

	#region Getter/Setter
	public override LineageType LineageType {
		get { return KingdomManager.ActiveLineage; }
	}
	public bool WasAvailable { get; set; }
	public virtual bool IsAvailable {
		get { return true; }
	}
	/// <summary>
	/// True only when IsAvailable holds now and was false at the last refresh, or when refresh has
	/// not yet been called on this instance.
	/// </summary>
	public bool IsNewlyAvailable {
		get {
			if (!IsAvailable)
				return false;
			return !WasAvailable;
		}
	}
	public abstract double Amount { get; }
	public abstract PlayerResourceType PlayerResourceType { get; }
	public Variant ProductVariant { 
		get { return m_variant; } 
		// Subclasses can only switch the variant to AdvisorCustom; assigning any other value
		// leaves the serialized variant as it was.
		protected set { if (value == Variant.AdvisorCustom) m_variant = value; }
	}

	public abstract string ConfirmDescription00 { get; }
	public abstract string ConfirmDescription01 { get; }
	public virtual string ConfirmTitle {
		get { return m_confirm_title; }
	}
	#endregion

	/// <summary>
	/// Matches names case-insensitively, so "midastap" gives MidasTap; null, empty or unparsable
	/// text gives Invalid.
	/// </summary>
	public static Variant get_product_vairant(string product_variant_string) {
		if (string.IsNullOrEmpty(product_variant_string)) {
			return Variant.Invalid;
		}

		try {
			return (Variant)Enum.Parse(typeof(Variant), product_variant_string, true);
		} catch (Exception) { }

		return Variant.Invalid;
	}

	public override void refresh() {
		// The base refresh runs first, then the availability snapshot is taken for the next
		// IsNewlyAvailable check.
		base.refresh();
		WasAvailable = IsAvailable;
	}
}
