/*
 * Adds no members to WidgetMapSocketInfo and behaves exactly as it does.
 */
using UnityEngine;

public class WidgetMapLocked : WidgetMapSocketInfo
{
}
