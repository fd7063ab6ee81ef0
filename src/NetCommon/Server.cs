/*
 * Sends game-data save and load requests to a server one at a time. The Req methods build a
 * parameter dictionary, and Request queues it. ExecuteRequest starts the next queued request only
 * when none is active. SendRequest serialises the parameters to JSON, encrypts them and posts them
 * through WWWManager as the MSG form field. CallbackLoadComplete decrypts the reply, and
 * CheckErrorPopup may abort everything on a transport failure, and the active requester is told it
 * failed. Otherwise Response passes the result code to the requester and starts the next request.
 * Relative paths are joined to the base address, DEFAULT_SERVER unless SetBaseUrl changes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using UnityEngine;
using PnixCommon;

namespace NetCommon
{
    // 랭킹 공용
    public class RankingCommon
    {
        public const int MaxRankingBattleCnt = 5;           // 최대 배틀수
        public const int MaxRankingBattleCntRemainTime = 900;      // 배틀수 회복 15분 900
        public const int MaxRankingBattleTime = 60;         // 최대 게임 시간
    }

    /// <summary>
    /// Key값이 String으로
    /// 변경될 수 있으니 상수화하여 관리
    /// </summary>
    public class PacketKey
    {
        /// <summary>
        /// MSG is the form field that carries the encrypted JSON, and Result is the field read from
        /// the decrypted reply.
        /// </summary>
        public const string MSG = "MSG";
        public const string Result = "result";
        public const string PID = "PID";
        public const string OSType = "deviceType";
        public const string GameName = "GameName";
        public const string UserName = "UserName";
        public const string RemainEventTime = "RemainRankingEventTime";
        public const string ExistRewardCnt = "ExistRewardCnt";
        public const string isCanReward = "isCanReward";
        public const string BuildNo = "buildNo";
        public const string Banner = "banner";
        public const string Video = "video";
        public const string Rank = "Rank";
        public const string Point = "Point";
        public const string RankTop5 = "RankTop5";
        public const string RankMe = "RankMe";
        public const string RankFront = "RankFront";
        public const string RankBack = "RankBack";
        public const string PointBonusLv = "PointBonusLv";          // 포인트 보너스 레벨
        public const string RemainBattleCntTime = "RemainBattleCntTime"; // 배틀 카운트 회복 타임
        public const string RemainBattleCnt = "RemainBattleCnt"; // 배틀 횟수
        public const string LastStartGameOfRankingTime = "LastStartGameOfRankingTime"; // 마지막 배틀 플레이 시간
        public const string StoneNum = "StoneNum";      //돌 
        public const string SuperRebirthNum = "SuperRebirthNum";            //슈퍼환생권
        public const string RankForPercent = "RankForPercent";       //백분율
        public const string SealNum = "SealNum";      //도장
        public const string UDID = "UDID";
        public const string NoticKey = "NoticKey";
        public const string Seed = "Seed";
        public const string BattleLv = "BattleLv";          //전투 레벨
        public const string isEnableSuperRebirthTicket = "isEnableSuperRebirthTicket";//우주 환생권 유무
        public const string PlayerGameID = "PlayerGameID";
        public const string GameData = "GameData";
        public const string GameDataBackup = "GameDataBackup";
        public const string GameDataTime = "GameDataTime";
    }
}

public class Server
{
    private enum PacketType
    {
        SaveGameData,
        LoadGameData,
    }

    private static Server mInstance;

    private const string DEFAULT_HEADER_KEY = "Content-Type";
    private const string DEFAULT_HEADER_VALUE = "application/x-www-form-urlencoded";
    private const string DEFAULT_SERVER = "http://gameserver.example";

    private const int DEFAULT_RETRY_REQ_COUNT = 0;
    /// <summary>
    /// Reset to 0 when a request is dequeued and incremented on each send, so it counts the sends
    /// of the active request.
    /// </summary>
    private int mRetryCount = 0;

    /// <summary>
    /// The constructor hands this to WWWManager as its timeout in seconds.
    /// </summary>
    private const float DEFAULT_TIME_OUT = 31f;
    private int mTimeOutCount = 0;

    /// <summary>
    /// Keeps the last dequeued request even after the active slot is cleared.
    /// </summary>
    private RequestData mActivatedRequestInfoBackup;
    /// <summary>
    /// Non-null while a request is in flight. This is the only thing that keeps requests from
    /// overlapping.
    /// </summary>
    private RequestData mActivatedRequestInfo;
    Queue<RequestData> queueRequestInfos = new Queue<RequestData>();
    /// <summary>
    /// Maps each packet type to its path and a flag. GetUrl reads only the path.
    /// </summary>
    Dictionary<PacketType, KeyValuePair<string, bool>> dicRespondData = new Dictionary<PacketType, KeyValuePair<string, bool>>();

    public delegate void ResponseCallback(bool is_success, int error_code, string responcse_data);
    public delegate void VoidDelegate();

    bool m_isResetIDNeed;

    VoidDelegate mCallbackDisconnect;
    VoidDelegate mCallbackPrevDisconnect;

    string mBaseUrl = DEFAULT_SERVER;

    /// <summary>
    /// Runs on the first access to Instance. It registers the paths and points WWWManager's timeout
    /// hook at this object.
    /// </summary>
    public Server()
    {
        RegisterURLs();

        WWWManager.Instance.timeout_time = DEFAULT_TIME_OUT;
        WWWManager.Instance.CallbackTimeOut = CallbackTimeOut;
    }

    public static Server Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new Server();
            }
            return mInstance;
        }
    }

    public static eStoreType StoreType
    {
        get { return GameDefine.Define.StoreType; }
    }

    /// <summary>
    /// 모든 통신 중지
    /// </summary>
    public void StopAll()
    {
        // Dropped requests are discarded without their callbacks ever being called.
        mActivatedRequestInfo = null;
        mTimeOutCount = 0;
        queueRequestInfos.Clear();
    }

    public void SetDisconnectCallback(VoidDelegate callback_prev, VoidDelegate callback)
    {
        mCallbackDisconnect = callback;
        mCallbackPrevDisconnect = callback_prev;
    }

    public void SetBaseUrl(string url)
    {
        mBaseUrl = url;
    }

    void RegisterURLs()
    {
        SetURL(PacketType.SaveGameData, "savegamedata", 0, true);
        SetURL(PacketType.LoadGameData, "loadgamedata", 0, true);
    }

    void SetURL(PacketType type, string url, float delay, bool move2title)
    {
        // The first registration for a type wins and later ones are ignored. The delay argument is
        // not stored.
        if (!dicRespondData.ContainsKey(type))
        {
            dicRespondData.Add(type, new KeyValuePair<string, bool>(url, move2title));
        }
    }

    void Request(PacketType type, Dictionary<string, object> dic_params, ResponseCallback callback)
    {
        RequestData request_data = new RequestData(type, dic_params, callback);
        queueRequestInfos.Enqueue(request_data);

        // If a request is already active, this one waits until Response finishes the current one
        // and calls ExecuteRequest.
        if (mActivatedRequestInfo == null)
        {
            ExecuteRequest();
        }
    }

    /// <summary>
    /// Request 데이터를 가져온다.
    /// 대기 상태(mActivatedRequestInfo가 null인 상태)에서만 요청이 가능하다.
    /// </summary>
    void ExecuteRequest()
    {
        if (mActivatedRequestInfo != null || queueRequestInfos.Count == 0)
        {
            return;
        }

        mRetryCount = 0;
        mActivatedRequestInfo = queueRequestInfos.Dequeue();
        mActivatedRequestInfoBackup = mActivatedRequestInfo;
        SendRequest();
    }

    void SendRequest()
    {
        if (mActivatedRequestInfo == null)
            return;

        mRetryCount++;

        // The whole parameter dictionary becomes a single encrypted string.
        string msg = Json.Serialize(mActivatedRequestInfo.dicParam);
        msg = GameDefine.Define.AES_Encrypt(msg);

        WWWManager.Instance.WWWRequest.AddHeaderData(DEFAULT_HEADER_KEY, DEFAULT_HEADER_VALUE);
        WWWManager.Instance.WWWRequest.AddPostData(NetCommon.PacketKey.MSG, msg);
        // Only one request is ever in flight, so the completion callback always belongs to
        // mActivatedRequestInfo.
        WWWManager.Instance.LoadWWWAsync(GetUrl(mActivatedRequestInfo.type), true, CallbackLoadComplete);
    }

    string GetUrl(PacketType type)
    {
        KeyValuePair<string, bool> pair = dicRespondData[type];
        string url = pair.Key;
        // A path that already has a protocol is used unchanged.
        if (WWWManager.IsProtocolPath(url))
        {
            return url;
        }

        StringBuilder str = new StringBuilder();
        // Trimming avoids doubled or missing slashes: a base of "x/" and a path of "/y" give
        // "x/y".
        str.Append(mBaseUrl.TrimEnd('/'));
        str.Append("/");
        str.Append(url.TrimStart('/'));
        return str.ToString();
    }

    private void CallbackTimeOut(WWWManager.WWWObject wwwobject)
    {
        if (mActivatedRequestInfo == null)
        {
            return;
        }

        {
            bool isSuccess = false;
            string response_data = null;

            // With failure and null data, CheckErrorPopup always returns true. A timeout therefore
            // stops all loads and clears the queue; only the active requester is called back, with a
            // failure.
            if (CheckErrorPopup(isSuccess, response_data))
            {
                mActivatedRequestInfo = null;
                if (mActivatedRequestInfoBackup.responseCallback != null)
                    mActivatedRequestInfoBackup.responseCallback(false, 0, response_data);
                return;
            }
        }

    }

    void CallbackLoadComplete(WWWManager.WWWObject wwwobject)
    {
        bool isSuccess = false;
        string response_data = null;

        if (WWWManager.IsSuccessWWWObject(wwwobject))
        {
            isSuccess = true;
            mTimeOutCount = 0;
            // The reply is decrypted only on transport success, and a success also resets the
            // timeout count.
            response_data = GameDefine.Define.AES_Decrypt(wwwobject.www.text);
        }

        // A failed load with no text aborts the whole queue, the same way a timeout does.
        if (CheckErrorPopup(isSuccess, response_data))
        {
            mActivatedRequestInfo = null;
            if (mActivatedRequestInfoBackup.responseCallback != null)
                mActivatedRequestInfoBackup.responseCallback(false, 0, response_data);
            return;
        }

        Response(isSuccess, response_data);
    }

    /// <summary>
    /// 서버로 부터 응답을 받음.
    /// </summary>
    /// <param name="response_data">json string or error string</param>
    void Response(bool is_www_success, string response_data)
    {
        if (mActivatedRequestInfo != null)
        {
            int errorCode = 0;
            if (is_www_success)
            {
                Dictionary<string, object> packet = Json.Deserialize(response_data) as Dictionary<string, object>;
                if (packet != null && packet.ContainsKey(NetCommon.PacketKey.Result))
                {
                    // When the reply is no JSON object or has no result field, the code stays 0. Only 1
                    // counts as success, so a result of 3 calls back with (false, 3, data).
                    errorCode = Convert.ToInt32(packet[NetCommon.PacketKey.Result]);
                }
            }

            if (mActivatedRequestInfo.responseCallback != null)
            {
                mActivatedRequestInfo.responseCallback(errorCode == 1, errorCode, response_data);
            }

        }
        // The active slot is cleared before the next request starts, otherwise ExecuteRequest's
        // guard would return at once.
        mActivatedRequestInfo = null;
        ExecuteRequest();
    }

    /// <summary>
    /// true : 에러발생
    /// false : 정상진행
    /// </summary>
    /// <param name="is_www_success"></param>
    /// <param name="response_data"></param>
    /// <returns></returns>
    bool CheckErrorPopup(bool is_www_success, string response_data)
    {
        bool isError = false;
        bool retry_show = true;

        // 성공
        if (is_www_success || !string.IsNullOrEmpty(response_data))
        {
            return false;
        }

        if (retry_show)
        {
            isError = true;
        }

        if (isError)
        {
            // Stops every WWWManager load, not just this server's, and then empties this queue.
            WWWManager.Instance.StopAllLoadWWW();
            StopAll();
        }


        return true;
    }

    /// <summary>
    /// Coroutine that skips the queue and encryption and posts msg as given. Server is not a
    /// MonoBehaviour, so the caller must start it. Convert.ToString turns a JSON boolean true into
    /// "True", which is what the comparison expects.
    /// </summary>
    IEnumerator RequestDirect(string url, string msg, ResponseCallback callback)
    {
        WWWForm form = new WWWForm();
        form.AddField(NetCommon.PacketKey.MSG, msg);
        WWW www = new WWW(url, form);

        yield return www;

        if (www.error == null)
        {
            Dictionary<string, object> packet = Json.Deserialize(www.text) as Dictionary<string, object>;

            // true : 서버 응답
            string result = packet == null ? null : Convert.ToString(packet["Result"]);
            callback(result == "True" ? true : false, 0, www.text);
        }
        else
        {
            callback(false, 0, www.text);
        }
    }

    public void ReqSaveGameData(string strGameName, string gameid, string data, ResponseCallback callback)
    {
        Dictionary<string, object> dicParam = new Dictionary<string, object>();

        dicParam.Add(NetCommon.PacketKey.GameName, strGameName);
        dicParam.Add(NetCommon.PacketKey.PlayerGameID, gameid);
        // The data string goes inside the JSON as is and is encrypted together with the other
        // parameters.
        dicParam.Add(NetCommon.PacketKey.GameData, data);

        Request(PacketType.SaveGameData, dicParam, callback);
    }

    public void ReqLoadGameData(string strGameName, string gameid, ResponseCallback callback)
    {
        Dictionary<string, object> dicParam = new Dictionary<string, object>();

        dicParam.Add(NetCommon.PacketKey.GameName, strGameName);
        dicParam.Add(NetCommon.PacketKey.PlayerGameID, gameid);

        Request(PacketType.LoadGameData, dicParam, callback);
    }

    /// <summary>
    /// One queued request. It keeps the caller's dictionary by reference, so changes the caller
    /// makes before the send are included.
    /// </summary>
    private class RequestData
    {
        public PacketType type;
        public Dictionary<string, object> dicParam;
        public ResponseCallback responseCallback;

        public RequestData(PacketType packet_type, Dictionary<string, object> dic_params, ResponseCallback callback)
        {
            type = packet_type;
            dicParam = dic_params;
            responseCallback = callback;
        }
    }
}
