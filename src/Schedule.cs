/*
 * Holds one task's planned and actual dates, durations and costs, its predecessors and six free
 * columns, plus a callback slot taking an animate time.
 */
using System;
using UnityEngine;

public class Schedule : MonoBehaviour
{
	public string ID;
	public string Name;
	
	/// <summary>
	/// Durations and costs are kept as raw strings, not parsed numbers.
	/// </summary>
	public string PlannedDuration;
	public DateTime PlannedStart;
	public DateTime PlannedEnd;
	
	public string ActualDuration;
	public DateTime ActualStart;
	public DateTime ActualEnd;
	
	public string PlannedTotalCost;
	public string ActualTotalCost;

	public string Predecessors;

	public string CustomColumn1;
	
	public string CustomColumn2;
	
	public string CustomColumn3;
	
	public string CustomColumn4;
	
	public string CustomColumn5;
	
	public string CustomColumn6;

	public delegate void ScheduleSelectedEvent(float animateTime);

	/// <summary>
	/// Null until a handler is assigned, so invoking it unassigned throws.
	/// </summary>
	public ScheduleSelectedEvent scheduleSelectedEvent;
}
