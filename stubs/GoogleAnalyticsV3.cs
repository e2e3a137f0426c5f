// Stands in for the analytics service: a MonoBehaviour in each scene that keeps the logged hits and
// writes each to the console when they are dispatched. Dispatched hits are kept in `dispatched`.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public static GoogleAnalyticsV3 instance;
	public static readonly List<string> dispatched = new List<string>();
	private readonly List<string> hits = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string title)
	{
		hits.Add("Screen: " + title);
	}

	public void LogEvent(string category, string action, string label, long value)
	{
		hits.Add("Event: " + category + ", " + action + ", " + label + ", " + value);
	}

	public void LogTiming(string category, long interval, string name, string label)
	{
		hits.Add("Timing: " + category + ", " + interval + ", " + name + ", " + label);
	}

	public void DispatchHits()
	{
		foreach(string hit in hits)
		{
			Console.WriteLine("Analytics hit: " + hit);
			dispatched.Add(hit);
		}
		hits.Clear();
	}
}
