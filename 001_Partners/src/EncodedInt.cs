/*
 * Hides one int among random bytes: each instance gets several base64 strings of 32 random bytes,
 * plus a lookup key naming the slot and byte offset that hold the value. Every read and every
 * write picks a fresh random slot and offset, so the value moves each time it is touched. load
 * must run before Value or save, since load creates this instance's table. save writes the lookup
 * key, the slot count and each slot string under keys ending in the id.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class EncodedInt
{
	#region Const Fields
	private const string SAVE_KEY_VALUE = "EncodedIntValue::";
	private const string SAVE_KEY_LOOKUP = "EncodedIntLookup::";
	private const string SAVE_KEY_SLOT_COUNT = "EncodedIntSlotCount::";
	private const int ENCODED_STRING_LENGTH = 32;
	private const int MIN_SLOTS = 8;
	private const int MAX_SLOTS = 16;
	private const int MAX_INDEX = 16;
	#endregion
	
	#region Variables
	/// <summary>
	/// Base64 of five bytes: four from BitConverter for the slot, then one byte for the offset. It
	/// stays empty until load creates or reads it.
	/// </summary>
	private string m_lookup_key = string.Empty;
	#endregion
	
	#region Static Variables
	/// <summary>
	/// Keyed by instance, so each EncodedInt has its own slot count and slot strings. The
	/// dictionary indexers throw if load has not run for this instance.
	/// </summary>
	private static Dictionary<EncodedInt, int> s_slot_counts = new Dictionary<EncodedInt, int>();
	private static Dictionary<EncodedInt, string[]> s_encoded_values = new Dictionary<EncodedInt, string[]>();
	#endregion
	
	#region Properties
	public int Value
	{
		get
		{
			if(string.IsNullOrEmpty(m_lookup_key)) return 0; // No values have been stored yet.
			
			byte[] bytes = Convert.FromBase64String(m_lookup_key);
			int slot = BitConverter.ToInt32(bytes, 0);
			int index = bytes[4];
			byte[] temp_bytes = new byte[4];
			// Offsets run from 0 to 15, so the four value bytes always fit inside the 32 decoded
			// bytes.
			byte[] data = Convert.FromBase64String(s_encoded_values[this][slot]);
			Buffer.BlockCopy(data, index, temp_bytes, 0, 4);
			int value = BitConverter.ToInt32(temp_bytes, 0);
 
			// Ensure the next lookup retrieves a different value
			generate_next_slot_and_index(out slot, out index);
			Buffer.BlockCopy(temp_bytes, 0, data, index, 4);
			s_encoded_values[this][slot] = Convert.ToBase64String(data);
			return value;
		}
		set
		{
			if(string.IsNullOrEmpty(m_lookup_key)) return; // Need to create slots first.
			
			int slot;
			int index;
			generate_next_slot_and_index(out slot, out index);
 
			// Overwriting the selected location in the specified slot
			byte[] bytes = BitConverter.GetBytes(value);
			byte[] data = Convert.FromBase64String(s_encoded_values[this][slot]);
			Buffer.BlockCopy(bytes, 0, data, index, 4);
			s_encoded_values[this][slot] = Convert.ToBase64String(data);
		}
	}
	#endregion
	
	#region Public Methods
	public virtual void load(string save_key_id, int default_value)
	{
		// Only set this if a value wasn't loaded
		if(!SaveSystem.has_key(SAVE_KEY_LOOKUP + save_key_id, SaveKeyType.Other))
		{
			// Random.Range with int bounds excludes the upper bound, which gives 8 to 15 slots.
			s_slot_counts[this] = UnityEngine.Random.Range(MIN_SLOTS, MAX_SLOTS);
			s_encoded_values[this] = new string[s_slot_counts[this]];
			
			// Set up initial values
			int slot;
			int index;
			// Called only so m_lookup_key is non-empty and the Value setter below does not return
			// early; the slot and offset it produces are not used.
			generate_next_slot_and_index(out slot, out index);
			populate_encoding_table();
			Value = default_value;
		}
		else
		{
			m_lookup_key = SaveSystem.get_string(SAVE_KEY_LOOKUP + save_key_id, string.Empty);
			s_slot_counts[this] = SaveSystem.get_int(SAVE_KEY_SLOT_COUNT + save_key_id, 0);
			s_encoded_values[this] = new string[s_slot_counts[this]];
			for(int i = 0;i < s_slot_counts[this];i++)
			{
				s_encoded_values[this][i] = SaveSystem.get_string(SAVE_KEY_VALUE + save_key_id + i, string.Empty);
			}
		}
	}
	
	public virtual void save(string save_key_id)
	{
		SaveSystem.set_string(SAVE_KEY_LOOKUP + save_key_id, m_lookup_key);
		SaveSystem.set_int(SAVE_KEY_SLOT_COUNT + save_key_id, s_slot_counts[this]);
		for(int i = 0;i < s_slot_counts[this];i++)
		{
			SaveSystem.set_string(SAVE_KEY_VALUE + save_key_id + i, s_encoded_values[this][i]);
		}
	}
	#endregion
	
	#region Private Methods
	private void populate_encoding_table()
	{
		System.Random rand = new System.Random();
		byte[] buffer = new byte[ENCODED_STRING_LENGTH];
		for(int i = 0;i < s_slot_counts[this];i++)
		{
			rand.NextBytes(buffer);
			s_encoded_values[this][i] = Convert.ToBase64String(buffer);
		}
	}
	
	private void generate_next_slot_and_index(out int slot, out int index)
	{
		index = UnityEngine.Random.Range(0, MAX_INDEX);
		slot = UnityEngine.Random.Range(0, s_slot_counts[this]);
		List<byte> list = new List<byte>();
		list.AddRange(BitConverter.GetBytes(slot));
		list.Add((byte)index);
		m_lookup_key = Convert.ToBase64String(list.ToArray());
	}
	#endregion
}
