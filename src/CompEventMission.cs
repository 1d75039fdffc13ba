/*
 * Adds no members to CompEvent; CompEventTab never attaches one for mission events.
 */
using UnityEngine;

public class CompEventMission : CompEvent
{
}
