// Stand-in for Discuz.Forum: the forum calls of the shop's forum hand-over (register, sign in, sign out), kept in memory; not a forum.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Discuz.Common;
using Discuz.Entity;

namespace Discuz.Forum
{
    public class Users
    {
        internal static readonly object Lock = new object();
        internal static readonly Dictionary<int, UserInfo> ById = new Dictionary<int, UserInfo>();
        private static int _lastUid;

        internal static UserInfo Find(string username)
        {
            foreach (UserInfo user in ById.Values)
                if (string.Equals(user.Username, username, StringComparison.OrdinalIgnoreCase))
                    return user;
            return null;
        }

        public static bool Exists(string username)
        {
            lock (Lock) return Find(username) != null;
        }

        /// <summary>The uid of the user with that e-mail, or -1.</summary>
        public static int FindUserEmail(string email)
        {
            lock (Lock)
            {
                foreach (UserInfo user in ById.Values)
                    if (!string.IsNullOrEmpty(email) && string.Equals(user.Email, email, StringComparison.OrdinalIgnoreCase))
                        return user.Uid;
            }
            return -1;
        }

        /// <summary>Adds the user; its new uid, or -1 when the name is taken.</summary>
        public static int CreateUser(UserInfo userinfo)
        {
            lock (Lock)
            {
                if (Find(userinfo.Username) != null)
                    return -1;
                userinfo.Uid = ++_lastUid;
                ById[userinfo.Uid] = userinfo;
                return userinfo.Uid;
            }
        }

        /// <summary>The uid when name and password (plain, or already MD5 when originalpassword is false) match, else -1.</summary>
        public static int CheckPassword(string username, string password, bool originalpassword)
        {
            string hash = originalpassword ? Utils.MD5(password) : password;
            lock (Lock)
            {
                UserInfo user = Find(username);
                return user != null && user.Password == hash ? user.Uid : -1;
            }
        }

        public static int CheckPasswordAndSecques(string username, string password, bool originalpassword, int questionid, string answer)
        {
            int uid = CheckPassword(username, password, originalpassword);
            if (uid == -1)
                return -1;
            lock (Lock)
                return ById[uid].Secques == ForumUtils.GetUserSecques(questionid, answer) ? uid : -1;
        }

        /// <summary>The other board's password form: the same MD5 digest.</summary>
        public static int CheckDvBbsPassword(string username, string password)
        {
            return CheckPassword(username, password, true);
        }

        public static int CheckDvBbsPasswordAndSecques(string username, string password, int questionid, string answer)
        {
            return CheckPasswordAndSecques(username, password, true, questionid, answer);
        }

        public static ShortUserInfo GetShortUserInfo(int uid)
        {
            lock (Lock)
            {
                UserInfo user;
                return ById.TryGetValue(uid, out user) ? user : null;
            }
        }

        public static void UpdateUserLastvisit(int uid, string ip)
        {
            lock (Lock)
            {
                UserInfo user;
                if (ById.TryGetValue(uid, out user))
                {
                    user.Lastip = ip;
                    user.Lastvisit = Utils.GetDateTime();
                }
            }
        }

        /// <summary>Adds the minutes since the user's last visit to the time online.</summary>
        public static void UpdateOnlineTime(int uid)
        {
            lock (Lock)
            {
                UserInfo user;
                DateTime last;
                if (ById.TryGetValue(uid, out user) && DateTime.TryParse(user.Lastvisit, out last))
                    user.Oltime += (int)Math.Max(0, (DateTime.Now - last).TotalMinutes);
            }
        }
    }

    public class OnlineUsers
    {
        private static readonly Dictionary<int, OnlineUserInfo> Rows = new Dictionary<int, OnlineUserInfo>();
        private static int _lastOlid;

        /// <summary>The online row of this visitor (from the forum cookie; a guest when there is none), made or refreshed.</summary>
        public static OnlineUserInfo UpdateInfo(string passwordkey, int timeout)
        {
            int uid = ForumUtils.GetCookieUid();
            string ip = DNTRequest.GetIP();
            lock (Rows)
            {
                List<int> lapsed = new List<int>();
                foreach (OnlineUserInfo row in Rows.Values)
                    if (row.Lastupdatetime.AddMinutes(timeout) < DateTime.Now)
                        lapsed.Add(row.Olid);
                foreach (int olid in lapsed)
                    Rows.Remove(olid);

                foreach (OnlineUserInfo row in Rows.Values)
                {
                    if (row.Userid == uid && (uid > 0 || row.Ip == ip))
                    {
                        row.Lastupdatetime = DateTime.Now;
                        return row;
                    }
                }
                OnlineUserInfo info = new OnlineUserInfo();
                info.Olid = ++_lastOlid;
                info.Userid = uid;
                info.Ip = ip;
                info.Groupid = 7;
                ShortUserInfo user = uid > 0 ? Users.GetShortUserInfo(uid) : null;
                if (user != null)
                {
                    info.Username = user.Username;
                    info.Groupid = user.Groupid;
                }
                else
                {
                    info.Userid = -1;
                    info.Username = "游客";
                }
                info.Lastupdatetime = DateTime.Now;
                Rows[info.Olid] = info;
                return info;
            }
        }

        public static void UpdateAction(int olid, int action, int fid, int timeout)
        {
            lock (Rows)
            {
                OnlineUserInfo row;
                if (Rows.TryGetValue(olid, out row))
                {
                    row.Action = action;
                    row.Lastupdatetime = DateTime.Now;
                }
            }
        }

        public static void DeleteRows(int olid)
        {
            lock (Rows) Rows.Remove(olid);
        }
    }

    public class UserAction
    {
        public static readonly UserAction Login = new UserAction(2);

        private readonly int _actionID;

        private UserAction(int actionID)
        {
            _actionID = actionID;
        }

        public int ActionID { get { return _actionID; } }
    }

    public class UserGroups
    {
        /// <summary>A group's rights: the stand-in's groups may use a custom status and BB code in signatures, no images.</summary>
        public static UserGroupInfo GetUserGroupInfo(int groupid)
        {
            UserGroupInfo info = new UserGroupInfo();
            info.Groupid = groupid;
            info.Allowcstatus = 0;
            info.Allowsigbbcode = 1;
            info.Allowsigimgcode = 0;
            return info;
        }
    }

    public class UserCredits
    {
        /// <summary>The group a user with these credits belongs to: the stand-in has one member group (10).</summary>
        public static UserGroupInfo GetCreditsUserGroupID(float credits)
        {
            return UserGroups.GetUserGroupInfo(10);
        }

        /// <summary>Credits are not counted by the stand-in.</summary>
        public static void UpdateUserCredits(int uid)
        {
        }
    }

    public class Scoresets
    {
        /// <summary>The credit set of that number: the stand-in starts every set at 0.</summary>
        public static ScoreSetInfo GetScoreSet(int id)
        {
            ScoreSetInfo info = new ScoreSetInfo();
            info.Id = id;
            info.Init = 0;
            return info;
        }
    }

    public class Smilies
    {
        public static SmiliesInfo[] GetSmiliesListWithInfo()
        {
            return new SmiliesInfo[0];
        }
    }

    public class Editors
    {
        public static CustomEditorButtonInfo[] GetCustomEditButtonListWithInfo()
        {
            return new CustomEditorButtonInfo[0];
        }
    }

    public class LoginLogs
    {
        /// <summary>The stand-in keeps no failed-sign-in log.</summary>
        public static void DeleteLoginLog(string ip)
        {
        }
    }

    public class UBB
    {
        /// <summary>The post's text (Sdetail) as HTML: line breaks, and [b] [i] [u] [url] when BB code is on.</summary>
        public static string UBBToHTML(PostpramsInfo postpramsinfo)
        {
            string html = postpramsinfo.Sdetail ?? "";
            if (postpramsinfo.Bbcodeoff == 0)
            {
                html = Regex.Replace(html, @"\[(b|i|u)\](.*?)\[/\1\]", "<$1>$2</$1>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                html = Regex.Replace(html, @"\[url=([^\]""<>]+)\](.*?)\[/url\]", "<a href=\"$1\" target=\"_blank\">$2</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            return html.Replace("\r\n", "<br />").Replace("\n", "<br />");
        }
    }

    public class ForumUtils
    {
        private const string CookieName = "dnt";

        internal static int GetCookieUid()
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[CookieName];
            return cookie == null ? -1 : Utils.StrToInt(cookie["userid"], -1);
        }

        /// <summary>The security answer as the forum keeps it: "" without a question, else 8 hex digits of MD5(answer + question).</summary>
        public static string GetUserSecques(int questionid, string answer)
        {
            if (questionid <= 0)
                return "";
            return Utils.MD5(answer + Utils.MD5(questionid.ToString())).Substring(15, 8);
        }

        public static string BanWordFilter(string text)
        {
            return text;
        }

        public static bool InBanWordArray(string text)
        {
            return false;
        }

        /// <summary>True when the name matches a line of the banned list (* matches anything).</summary>
        public static bool IsBanUsername(string username, string bannedlist)
        {
            if (string.IsNullOrEmpty(bannedlist))
                return false;
            foreach (string line in bannedlist.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string pattern = "^" + Regex.Escape(line.Trim()).Replace(@"\*", ".*") + "$";
                if (line.Trim() != "" && Regex.IsMatch(username, pattern, RegexOptions.IgnoreCase))
                    return true;
            }
            return false;
        }

        public static string CreateAuthStr(int len)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            Random random = new Random(Guid.NewGuid().GetHashCode());
            StringBuilder sb = new StringBuilder(len);
            for (int i = 0; i < len; i++)
                sb.Append(chars[random.Next(chars.Length)]);
            return sb.ToString();
        }

        /// <summary>Writes the forum's sign-in cookie; expires in days (-1: session only).</summary>
        public static void WriteUserCookie(int uid, int expires, string passwordkey, int templateid, int invisible)
        {
            ShortUserInfo user = Users.GetShortUserInfo(uid);
            if (user == null)
                return;
            HttpCookie cookie = new HttpCookie(CookieName);
            cookie["userid"] = uid.ToString();
            cookie["password"] = Utils.MD5(user.Password + passwordkey);
            cookie["tpp"] = "0";
            cookie["templateid"] = templateid.ToString();
            cookie["invisible"] = invisible.ToString();
            if (expires > 0)
                cookie.Expires = DateTime.Now.AddDays(expires);
            HttpContext.Current.Response.AppendCookie(cookie);
        }

        public static void ClearUserCookie()
        {
            HttpCookie cookie = new HttpCookie(CookieName);
            cookie.Values.Clear();
            cookie.Expires = DateTime.Now.AddYears(-1);
            HttpContext.Current.Response.AppendCookie(cookie);
        }
    }
}
