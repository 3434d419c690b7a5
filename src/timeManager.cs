/*
 * Runs time-of-day callbacks. setTimer queues a callback with start and end times, and a coroutine
 * started in Awake checks the queue every 40 seconds, calling and removing each entry whose window
 * contains the current time. hourly registers callbacks that a second coroutine fires at each full
 * hour, passing the short time string, and resuming the app restarts that wait. Only hours and
 * minutes are compared, so a timer's date plays no part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;



public class timeManager : MonoBehaviour
{
	public static timeManager instance { get; private set; }


	//シングルトン
	void Awake()
	{
		if (timeManager.instance == null)
		{
			timeManager.instance = this;
		}
		else if (timeManager.instance != null && timeManager.instance != this)
		{
			Destroy(this.gameObject);
		}
		StartCoroutine(checkTimeLoop());
	}



	public DateTime createDate(int hour, int minute = 0, int second = 0)
	{
		// The date comes from nowTime, which is only as fresh as the last refresh by the check
		// loop, the hourly loop or targetTimeToCombertSeconds.
		return new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, hour, minute, second);
	}

	public struct timerClass
	{
		public DateTime startTime;
		public DateTime endTime;
		public UnityAction callBack;
	}


	private DateTime nowTime = DateTime.Now;
	private WaitForSeconds checkTimeLoopWaitTime = new WaitForSeconds(40f);
	private List<timerClass> timeContents = new List<timerClass>();



	public void setTimer(DateTime startTime, DateTime endTime, UnityAction callback)
	{
		timerClass task;
		task.startTime = startTime;
		task.endTime = endTime;
		task.callBack = callback;
		timeContents.Add(task);
	}






	void checkAllTimeContents()
	{

		if (timeContents.Count == 0)
		{
			return;
		}

		nowTime = DateTime.Now;

		for (int i = 0; i < timeContents.Count; i++)
		{
			if (!checkTime(nowTime, timeContents[i].startTime, timeContents[i].endTime))
			{
				continue;
			}

			timeContents[i].callBack();

			timeContents.RemoveAt(i);
			i--;
		}


	}

	public bool checkTime(DateTime datetime, DateTime startTime, DateTime endTime)
	{
		// The window is inclusive by hour, and only the start minute is checked: with a start of
		// 9:30 and an end of 11:00, 9:20 fails while 9:45 and 11:50 both pass.
		if (startTime.Hour <= datetime.Hour && datetime.Hour <= endTime.Hour)
		{

			if (startTime.Hour == datetime.Hour)
			{
				if (startTime.Minute <= datetime.Minute)
				{
					return true;
				}
				return false;
			}
			return true;
		}
		return false;
	}


	IEnumerator checkTimeLoop()
	{

		while (true)
		{
			yield return checkTimeLoopWaitTime;

			checkAllTimeContents();

		}



	}





	public int targetTimeToCombertSeconds(int hour, int minute = 0, int second = 0)
	{

		nowTime = DateTime.Now;

		DateTime endTime = createDate(hour, minute, second);


		TimeSpan timeSpan = endTime - DateTime.Now;

		int processTime = (int)Math.Floor(timeSpan.TotalSeconds);

		// A time that has already passed today rolls over to tomorrow: at 22:00, asking for 6:00
		// first gives -57600 seconds, then 28800.
		if (processTime < 0)
		{
			endTime = endTime.AddDays(1);
			processTime = (int)Math.Floor((endTime - DateTime.Now).TotalSeconds);
		}

		return processTime;
	}


	void OnApplicationPause(bool isPause)
	{

		if (isPause == false)
		{
			// Game time does not advance while the app is paused, so the hourly wait is restarted
			// to line up with the clock again.
			hourly_reset();
		}
	}





	UnityEngine.Coroutine oneHourCoroutine = null;
	List<UnityAction<String>> oneHourCallBack = new List<UnityAction<string>>();

	public void hourly(UnityAction<string> callBack)
	{
		oneHourCallBack.Add(callBack);
		if (oneHourCoroutine != null && oneHourCallBack.Count == 1)
		{
			StopCoroutine(oneHourCoroutine);
		}
		if (oneHourCallBack.Count == 1)
		{
			oneHourCoroutine = StartCoroutine(_hourly());
		}
	}

	public void hourly_reset()
	{
		if (oneHourCallBack == null)
		{
			return;
		}
		if (oneHourCoroutine != null)
		{
			StopCoroutine(oneHourCoroutine);
		}
		oneHourCoroutine = StartCoroutine(_hourly());
	}

	IEnumerator _hourly()
	{
		while (true)
		{
			nowTime = DateTime.Now;

			int nowSec;
			nowSec = nowTime.Minute * 60;
			nowSec += nowTime.Second;

			// Waits until the next full hour: at 14:25:10, nowSec is 1510 and the wait is 2090
			// seconds.
			float waitSec = 3600 - nowSec;

			yield return new WaitForSeconds(waitSec);


			for (int i = 0; i < oneHourCallBack.Count; i++)
			{
				oneHourCallBack[i](DateTime.Now.ToShortTimeString());
			}
		}

	}



}
