/// <summary>
/// Parses an "if" line into a statistic and a threshold, and answers true when the current
/// statistic is at or below that threshold.
/// </summary>
public class RetentionTreeQuestion
{

	private string											m_raw_statistic_to_querey							= null;
	private string											m_raw_value_to_check_against						= null;

	private double?											m_direct_value										= null;
	private StatisticType									m_direct_statistic									= StatisticType.Invalid;






	private RetentionTreeQuestion()
	{

	}

	public RetentionTreeQuestion(string raw_input_string)
	{
		string without_if				= raw_input_string.TrimStart('i', 'f', ' ');
		// Leading i, f and space characters are trimmed, then the text is split on '=' and ':' and
		// must give exactly three parts, e.g. "ifStatisticType.X<=5:" gives "StatisticType.X<",
		// "5" and "".
		string[] split					= without_if.Split('=', ':');

		if (split.Length != 3)
		{
			return;
		}

		m_raw_statistic_to_querey		= split[0].TrimEnd('<');
		string direct_statistic_string	= m_raw_statistic_to_querey.Replace("StatisticType.", string.Empty);

		if (string.IsNullOrEmpty(direct_statistic_string) == false)
		{
			try
			{
				m_direct_statistic			= (StatisticType)System.Enum.Parse(typeof(StatisticType), direct_statistic_string);
			}
			catch(System.Exception)
			{
			}
		}

		m_raw_value_to_check_against	= split[1];

		double right_side = 0.0d;
		double.TryParse(m_raw_value_to_check_against, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out right_side);

		// Only positive thresholds are kept, so a zero or unparsable value makes the question
		// always answer false.
		if (right_side > 0)
		{
			m_direct_value					= right_side;
		}
	}







	public void print()
	{

	}

	public bool is_player_likely_to_churn()
	{
		if (m_direct_statistic != StatisticType.Invalid && 
			m_direct_value.HasValue)
		{
			return return_input_and_log(Statistics.get_statistic(m_direct_statistic) <= m_direct_value.Value);
		}

		return false;
	}

	private bool return_input_and_log(bool return_this)
	{
		return return_this;
	}
}
