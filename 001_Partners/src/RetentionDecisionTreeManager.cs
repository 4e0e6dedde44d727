/*
 * Builds and walks a binary decision tree, read from the per-level string in
 * ABVariables.RETENTION_DECISION_TREE, to choose one retention action. The string for the player's
 * level is split on '|' into lines and parsed recursively into nodes, each holding a question and
 * a lever. The walk starts at the root: a true question pulls its lever unless it was already
 * pulled, in which case it moves left, and a false question moves right. The tree is rebuilt and
 * run again on setup, on every level change and on unpause. The line array and the line cursor are
 * static and shared, so load_tree resets both before parsing.
 */
using System.Linq;
using UnityEngine;

public static class RetentionDecisionTreeManager
{
	// This class exists solely to make the data structure
	// for the decision tree. It's a fully contained object
	// that is never used publicly, so I put it here
	private class RetentionTreeNode
	{
		public RetentionTreeQuestion									m_ask_this;
		public RetentionTreeLever										m_activation_lever;

		/// <summary>
		/// Left is followed when the question is true and its lever was already pulled; right is
		/// followed when the question is false.
		/// </summary>
		public RetentionTreeNode										m_left_node;
		public RetentionTreeNode										m_right_node;

		public RetentionTreeNode()
		{
		}

		public void print()
		{
			if (m_ask_this == null || m_activation_lever == null)
			{
				return;
			}

			m_ask_this.print();
			m_activation_lever.print();
		}
	}



	private static RetentionTreeNode								s_tree_root										= null;
	/// <summary>
	/// Index of the line currently being parsed.
	/// </summary>
	private static int												s_current_line									= 0;

	private static string[]											s_decision_tree_string_array					= null;
	


	public static void setup()
	{
		add_listeners();
		load_and_run_tree();
	}

	public static void print_current_tree()
	{
		if (s_tree_root == null)
		{
			return;
		}

		print_tree_recursive(s_tree_root);
	}


	public static void print_next_tree()
	{
		// Prints the tree for the smallest configured level above the player's level, if there is
		// one.
		int[] sorted_ints = ABVariables.RETENTION_DECISION_TREE.Keys.ToArray();
		System.Array.Sort(sorted_ints);

		foreach (int greater_level in sorted_ints)
		{
			if (PlayerManager.Level < greater_level)
			{
				// load_tree overwrites the shared line array and cursor.
				RetentionTreeNode next_tree = load_tree(greater_level);
				print_tree_recursive(next_tree);
				return;
			}
		}
	}



	private static string get_current_line()
	{
		// Returns empty past the end, so every StartsWith check fails and parsing stops.
		if (s_current_line >= s_decision_tree_string_array.Length)
		{
			return string.Empty;
		}

		return s_decision_tree_string_array[s_current_line];
	}




	private static void add_listeners()
	{
		PlayerManager.on_player_level_changed_event	+= on_player_level_changed_listener;
		Main.on_game_unpause_event					+= on_game_unpause_listener;
	}


	private static void load_and_run_tree()
	{
		s_decision_tree_string_array = null;
		s_current_line = 0;
		s_tree_root = null;

		s_tree_root = load_tree(PlayerManager.Level);
		run_tree();
	}


	private static RetentionTreeNode load_tree(int which_level)
	{
		ABVariableString player_tree = null;
		ABVariables.RETENTION_DECISION_TREE.TryGetValue(which_level, out player_tree);

		if (player_tree == null)
		{
			return null;
		}

		if (string.IsNullOrEmpty(player_tree.Value))
		{
			return null;
		}

		// Spaces are removed before splitting, e.g. "if A<=3 | return 'X' | else" becomes
		// "ifA<=3", "return'X'" and "else".
		s_decision_tree_string_array = player_tree.Value.Replace(" ", string.Empty).Split('|');
		s_current_line = 0;

		return create_tree_recursive();
	}
	
	
	private static RetentionTreeNode create_tree_recursive()
	{
		// An "if" line must be followed by a "return" line to form a node. A further "if" builds
		// the left subtree, and an "else" builds the right subtree.
		if (get_current_line().StartsWith("if"))
		{
			RetentionTreeNode new_node						= new RetentionTreeNode();
			new_node.m_ask_this								= new RetentionTreeQuestion(get_current_line());

			s_current_line++;
			if (!get_current_line().StartsWith("return"))
			{
				// this should not be possible if what you
				// have earlier used to create the tree has
				// been validated
				return null;
			}

			new_node.m_activation_lever						= new RetentionTreeLever(get_current_line());

			s_current_line++;
			if (get_current_line().StartsWith("if"))
			{
				new_node.m_left_node						= create_tree_recursive();
				s_current_line++;
			}
			if (get_current_line().StartsWith("else"))
			{
				new_node.m_right_node						= create_tree_recursive();
			}

			return new_node;
		}

		// An "else" followed by "return" ends that branch as null, and an "else" followed by "if"
		// yields that subtree.
		if (get_current_line().StartsWith("else"))
		{
			s_current_line++;
			if (get_current_line().StartsWith("return"))
			{
				return null;
			}

			if (get_current_line().StartsWith("if"))
			{
				return create_tree_recursive();
			}
		}

		return null;
	}

	private static void print_tree_recursive(RetentionTreeNode current_node)
	{
		if (current_node == null)
		{
			return;
		}

		current_node.print();
		print_tree_recursive(current_node.m_left_node);
		print_tree_recursive(current_node.m_right_node);
	}




	private static void run_tree()
	{
		RetentionTreeNode current_node = s_tree_root;
		// Pulls at most one lever per run; a null root does nothing.
		while (current_node != null)
		{
			if (current_node.m_ask_this.is_player_likely_to_churn())
			{
				if (current_node.m_activation_lever.HasLeverBeenPulled == false)
				{
					current_node.m_activation_lever.pull_lever();
					return;
				}

				current_node					= current_node.m_left_node;
			}
			else
			{
				current_node					= current_node.m_right_node;
			}
		}
	}


	private static void on_player_level_changed_listener()
	{
		// Rebuilds from the new level's string, which can give a different tree or no tree.
		load_and_run_tree();
	}

	private static void on_game_unpause_listener()
	{
		load_and_run_tree();
	}
}
