/*
 * Adds no members to CompEvent; CompEventTab attaches no view for RandomBox events.
 */
using UnityEngine;

public class CompEventRandomBox : CompEvent
{
}
