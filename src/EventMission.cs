/*
 * Event class that adds no members to those inherited from EventList.
 */
using UnityEngine;

[System.Serializable]
public class EventMIssion : EventList
{
}
