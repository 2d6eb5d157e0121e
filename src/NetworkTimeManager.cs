/*
 * Fetches the current UTC time from the Date header of an HTTP response. RequestUTC is a coroutine
 * for a caller to start. It tries the URLs in order and stops at the first one that answers
 * without error, storing the parsed time in ConnectTime. ConnectTime stays DateTime.MinValue if
 * none succeed. Awake publishes the component as Instance.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Networking;
using System.Diagnostics;

public class NetworkTimeManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so a later instance's Awake replaces it.
	/// </summary>
	public static				NetworkTimeManager	Instance = null;

	//--------------------------------------------------
	private bool				m_bInit				{	get; set; } = false;    // 초기화 여부
	private UnityWebRequest		myHttpWebRequest		{	get; set; } = null;		// 서버 접근을 위한 unity 웹에서 제공하는 웹 오브젝트
	private DateTime 			m_connectTime		{	get;	set;	} = DateTime.MinValue;
    private Stopwatch			m_stopWatch         {   get; set; } = null; // 시간 차이를 측정할 스탑워치
    private string[] ntpURLs = new[]
    {
        "time.google.com",
        "http://www.microsoft.com"
    };
    //--------------------------------------------------
    // 서버에서 받아온 UTC 시간
    public DateTime ConnectTime
    {
        get { return m_connectTime; }
    }

    void Awake()
    {        
        Instance = this;
        if (false == m_bInit)
            Init();
    }

    // 초기화
    void Init()
    {
		m_bInit				= true;
		m_stopWatch			= new Stopwatch();
    }

	public IEnumerator RequestUTC()
	{
        for (int i = 0; i < ntpURLs.Length; i++)
        {
            myHttpWebRequest = UnityWebRequest.Get(ntpURLs[i]);
            UnityEngine.MonoBehaviour.print("request start");
            yield return myHttpWebRequest.Send();

            // A failed URL is logged and the next one is tried.
            if (myHttpWebRequest.isError)
            {
                TLog.Log(myHttpWebRequest.error + " - " + myHttpWebRequest.url);
                continue;
            }

            TLog.Log("connect NTP URL:" + myHttpWebRequest.url);

            // extract date string from the HTTP response, which came in UTC
            string netTime = myHttpWebRequest.GetResponseHeader("date");
            // DateTime.Parse turns the header's GMT text into local time, and ToUniversalTime
            // converts it back to UTC.
            m_connectTime = DateTime.Parse(netTime).ToUniversalTime();
            
            UnityEngine.MonoBehaviour.print("ConnectTime: " + m_connectTime);
            break;
        }

		yield return null;
	}
}
