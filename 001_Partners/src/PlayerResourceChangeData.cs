/*
 * Holds one resource type with an amount to change it by, serializable by Unity and storable in
 * SaveSystem under two keys built from a caller-given prefix. The Amount setter caps values at
 * 1e308. The arithmetic operators each return a new instance that keeps the left operand's type.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerResourceChangeData
{
	[SerializeField] private PlayerResourceType m_type          = PlayerResourceType.Invalid;
	[SerializeField] private double             m_change_amount = 0.0;
	
	/// <summary>
	/// Fields start at type Invalid and amount 0 before load runs, so missing saved values fall
	/// back to those.
	/// </summary>
	public PlayerResourceChangeData(string save_key)
	{
		load(save_key);
	}
	
	public PlayerResourceChangeData(PlayerResourceType player_resource_type, double change_amount)
	{
		PlayerResourceType = player_resource_type;
		Amount             = change_amount;
	}
	
	public PlayerResourceType PlayerResourceType
	{
		get
		{
			return m_type;
		}
		
		private set
		{
			m_type = value;
		}
	}
	
	public double Amount
	{
		get
		{
			return m_change_amount;
		}
		
		private set
		{
			// Caps only from above: positive infinity, such as from 10 / 0, becomes 1e308, while
			// negative values pass unchanged.
			m_change_amount = Math.Min(value, 1e+308);
		}
	}
	
	public void set(PlayerResourceType player_resource_type, double change_amount)
	{
		PlayerResourceType = player_resource_type;
		Amount             = change_amount;
	}
	
	public void save(string save_key)
	{
		SaveSystem.set_enum<PlayerResourceType>(get_type_save_key(save_key), PlayerResourceType);
		SaveSystem.set_double(get_change_amount_save_key(save_key), Amount);
	}
	
	public void load(string save_key)
	{
		PlayerResourceType = SaveSystem.get_enum<PlayerResourceType>(get_type_save_key(save_key), PlayerResourceType.Invalid);
		// The current Amount is the fallback, so a missing amount key keeps the existing value
		// rather than resetting it.
		Amount             = SaveSystem.get_double(get_change_amount_save_key(save_key), Amount);
	}
	
	public void copy(PlayerResourceChangeData other)
	{
		PlayerResourceType = other.PlayerResourceType;
		Amount             = other.Amount;
	}
	
	public string get_type_save_key(string save_key)
	{
		// For a save_key of "Reward" this gives "Reward::Type"; the amount key is
		// "Reward::Amount".
		return (save_key + "::Type");
	}
	
	public string get_change_amount_save_key(string save_key)
	{
		return (save_key + "::Amount");
	}
	
	public double round_to_multiple(int multiple)
	{
		// Changes this instance's Amount in place and also returns the new value.
		Amount = MathHelperTycoon.round_to_multiple(Amount, multiple);
		
		return Amount;
	}
	
	// Magical operator overloads //
	public static PlayerResourceChangeData operator + (PlayerResourceChangeData left_side, double                   right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, (left_side.Amount + right_side));
	}
	
	public static PlayerResourceChangeData operator + (PlayerResourceChangeData left_side, PlayerResourceChangeData right_side)
	{
		// The right side's type is ignored: (CurrencySoftA, 10) + (CurrencySoftB, 5) gives
		// (CurrencySoftA, 15).
		return new PlayerResourceChangeData(left_side.PlayerResourceType, (left_side.Amount + right_side.Amount));
	}
	
	public static PlayerResourceChangeData operator - (PlayerResourceChangeData left_side, double                   right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, (left_side.Amount - right_side));
	}
	
	public static PlayerResourceChangeData operator - (PlayerResourceChangeData left_side, PlayerResourceChangeData right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, (left_side.Amount - right_side.Amount));
	}
	
	public static PlayerResourceChangeData operator * (PlayerResourceChangeData left_side, double                   right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, (left_side.Amount * right_side));
	}
	
	public static PlayerResourceChangeData operator * (PlayerResourceChangeData left_side, PlayerResourceChangeData right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, (left_side.Amount * right_side.Amount));
	}
	
	public static PlayerResourceChangeData operator / (PlayerResourceChangeData left_side, double                   right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, (left_side.Amount / right_side));
	}
	
	public static PlayerResourceChangeData operator / (PlayerResourceChangeData left_side, PlayerResourceChangeData right_side)
	{
		// Dividing a positive amount by an amount of 0 gives infinity, which the setter caps to
		// 1e308.
		return new PlayerResourceChangeData(left_side.PlayerResourceType, (left_side.Amount / right_side.Amount));
	}
}
