// Stand-in for the maker's shared library: AutomationDataRequestMenu, the menu of data the automation
// harness can request. Each item answers a request by key with a dictionary, which is also logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AutomationDataRequestMenu : MonoBehaviour
{
	private const string KEY_GENERAL_STATUS = "GeneralStatus";
	private const string KEY_RESOURCES = "Resources";

	private readonly Dictionary<string, Func<Dictionary<string, object>>> m_menu_items = new Dictionary<string, Func<Dictionary<string, object>>>();

	protected virtual void Start()
	{
		add_menu_item(KEY_GENERAL_STATUS, on_general_status_menu);
		add_menu_item(KEY_RESOURCES, on_resources_menu);
	}

	protected void add_menu_item(string key, Func<Dictionary<string, object>> item)
	{
		m_menu_items[key] = item;
	}

	// Answers a request; null for an unknown key.
	public Dictionary<string, object> request(string key)
	{
		Func<Dictionary<string, object>> item;
		if (key == null || !m_menu_items.TryGetValue(key, out item))
			return null;
		Dictionary<string, object> result = item();
		Automation.log(key, result);
		return result;
	}

	protected virtual Dictionary<string, object> on_general_status_menu() { return new Dictionary<string, object>(); }
	protected virtual Dictionary<string, object> on_resources_menu() { return new Dictionary<string, object>(); }
}
