/*
 * Fetches a server time once from Start and then serves a running clock. The coroutine waits frame
 * by frame on an HTTP GET, and setBaseTime stores the answer, or the device's UTC time, together
 * with Time.realtimeSinceStartup. From then on Update derives curTime (Unix seconds) and
 * curDateTime (local) from the real time elapsed.
 */
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The game's clock: the time server's answer (its Date header) advanced by the time since it came.
/// Without an answer the device clock is the base and isWebTime stays false.
/// </summary>
public class NetWorkTime : MonoBehaviour
{
    public string timeServerUrl;

    [HideInInspector]
    public bool hasSetGameStartTime = false;
    [HideInInspector]
    public bool isWebTime = false;
    [HideInInspector]
    public double curTime;
    [HideInInspector]
    public DateTime curDateTime;

    private DateTime baseDateTime;
    private float baseRealTime;

    void Start()
    {
        StartCoroutine(requestWebTime());
    }

    void Update()
    {
        if (hasSetGameStartTime)
        {
            updateCurTime();
        }
    }

    IEnumerator requestWebTime()
    {
        Task<HttpResponseMessage> tmpTask = null;
        try
        {
            HttpClient tmpClient = new HttpClient();
            tmpClient.Timeout = TimeSpan.FromSeconds(10);
            tmpTask = tmpClient.GetAsync(timeServerUrl);
        }
        catch (Exception e)
        {
            Debug.Log("NetWorkTime: " + e.Message);
        }
        while (tmpTask != null && !tmpTask.IsCompleted)
        {
            yield return null;
        }

        // A request that cannot start, times out, fails or has no Date header falls back to
        // DateTime.UtcNow.
        DateTimeOffset? tmpDate = null;
        if (tmpTask != null && tmpTask.Status == TaskStatus.RanToCompletion)
        {
            tmpDate = tmpTask.Result.Headers.Date;
        }
        if (tmpDate.HasValue)
        {
            setBaseTime(tmpDate.Value.UtcDateTime, true);
        }
        else
        {
            setBaseTime(DateTime.UtcNow, false);
        }
    }

    void setBaseTime(DateTime utcTime, bool fromWeb)
    {
        baseDateTime = utcTime;
        baseRealTime = Time.realtimeSinceStartup;
        isWebTime = fromWeb;
        // World.WaitForNetworkTime polls this flag.
        hasSetGameStartTime = true;
        updateCurTime();
    }

    void updateCurTime()
    {
        // Real time ignores Time.timeScale; e.g. 2.5 s after the answer, curTime is the header's
        // Unix seconds plus 2.5.
        DateTime tmpNow = baseDateTime.AddSeconds(Time.realtimeSinceStartup - baseRealTime);
        curTime = (tmpNow - DateTime.UnixEpoch).TotalSeconds;
        curDateTime = tmpNow.ToLocalTime();
    }
}
