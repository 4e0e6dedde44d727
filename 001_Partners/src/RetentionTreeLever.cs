/*
 * Parses a "return" line of the decision tree into a lookup code, an action and an amount, and
 * pulls it at most once, caching either a next advisor or a next lucky event. Whether it was
 * pulled is stored through SaveSystem under a key built from those three parts, so each distinct
 * lever fires at most once per save.
 */
using UnityEngine;


public class RetentionTreeLever
{
	private const string									SAVE_KEY_LEVER										= "RetentionTreeLever::";

	//
	//  Raw strings taken from the decision tree string
	//
	private string											m_lookup_table_code									= null;
	private string											m_action_to_take									= null;
	private string											m_amount_to_give									= null;

	private string											m_lever_name										= null;
	private string											m_cached_save_key									= null;






	private RetentionTreeLever()
	{
	}

	public RetentionTreeLever(string raw_input_string)
	{
		// A line containing "ZZ,," leaves every field null.
		if (raw_input_string.Contains("ZZ,,"))	// bad
		{
			return;
		}


		string[] brackets_og = null;
		// The quoted section may use straight or curly single quotes and must hold exactly three
		// comma-separated parts, e.g. return'A,B,1.5' gives code A, action B and amount 1.5; on
		// any mismatch the fields stay null.
		brackets_og = raw_input_string.Split('‘', '’', '\'');

		if (brackets_og.Length < 3)
		{
			return;
		}

		string[] double_quotes = brackets_og[1].Split(',');	
		if (double_quotes.Length != 3)
		{
			return;
		}

		m_lookup_table_code = double_quotes[0];						//DEFAULT
		// The "LuckyEventType." prefix is dropped so the rest can be parsed as an enum name.
		m_action_to_take = double_quotes[1].Replace("LuckyEventType.", string.Empty);	//JACKPOT
		m_amount_to_give = double_quotes[2];			//1.1	


		m_lever_name = SAVE_KEY_LEVER + string.Format("{0}:{1}:{2}",
			m_lookup_table_code,
			m_action_to_take,
			m_amount_to_give);
	}




	public bool HasLeverBeenPulled
	{
		get
		{
			bool check_player_save = SaveSystem.get_bool(CachedSaveKey, false);
			return check_player_save;
		}
		private set
		{
			SaveSystem.set_bool(CachedSaveKey, value);
		}
	}


	private string CachedSaveKey
	{
		get
		{
			if (m_cached_save_key == null)
			{
				// SAVE_KEY_LEVER is prefixed again on top of m_lever_name, which already begins
				// with it.
				m_cached_save_key = SAVE_KEY_LEVER + m_lever_name;
			}

			return m_cached_save_key;
		}
	}






	public void print()
	{
	}

	public bool pull_lever()
	{
		// Checks whether the lever was already pulled, then routes: an action containing
		// next_advisor uses the amount text as the advisor lookup key, and any other action must
		// parse as a LuckyEventType other than Invalid.
		if (HasLeverBeenPulled)
		{		
			return false;
		}

		if (m_action_to_take == null)
		{
			return false;
		}

		if (m_action_to_take.Contains("next_advisor"))
		{
			return set_next_advisor();
		}

		LuckyEventType direct_event_type = LuckyEventType.Invalid;
		try
		{
			// Enum.Parse throws on an unknown name; the exception is caught, the value stays
			// Invalid and the method returns false.
			direct_event_type = (LuckyEventType)System.Enum.Parse(typeof(LuckyEventType), m_action_to_take);
		}
		catch(System.Exception)
		{
		}

		if (direct_event_type != LuckyEventType.Invalid)
		{
			return set_next_lucky_event(direct_event_type);
		}

		return false;
	}






	private bool set_next_lucky_event(LuckyEventType make_this_event)
	{
		double direct_next_amount = 0.0d;
		// Parsed with the invariant culture; an unparsable or non-positive amount returns false
		// and leaves the lever unpulled.
		double.TryParse(m_amount_to_give, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out direct_next_amount);

		if (direct_next_amount <= 0)
		{
			return false;
		}

		// Caches a Big event with the parsed amount; the lever is marked as pulled only after
		// this.
		LuckyEventManager.set_cached_lucky_event(new LuckyEventDefinition(make_this_event, LuckyEventSize.Big, direct_next_amount, 0d));

		HasLeverBeenPulled					= true;

		return true;
	}


	private bool set_next_advisor()
	{
		AdvisorBase next_advisor = AdvisorManager.get_advisor(m_amount_to_give);
		if (next_advisor == null)
		{
			return false;
		}

		AdvisorManager.Gacha.CachedNextAdvisor = next_advisor;

		HasLeverBeenPulled = true;

		return true;
	}
}
