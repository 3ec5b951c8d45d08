// Stand-in for the Game Jolt score and sign-in service, which can't be reached here: accounts and one
// score table kept in memory, read at first use from the file named by GAMEJOLT_DATA, lines
// "user NAME TOKEN" and "score NAME VALUE". Callbacks are called at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameJolt.API.Objects;

namespace GameJolt.API.Core
{
    public class MonoSingleton<T> where T : class, new()
    {
        static T instance;
        /// <summary>Made at first use; set to null, the next use makes it afresh.</summary>
        public static T Instance { get => instance ??= new T(); set => instance = value; }
    }
}

namespace GameJolt.API
{
    public class Manager : Core.MonoSingleton<Manager>
    {
        public User CurrentUser { get; internal set; }
        internal readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        internal readonly List<Score> scores = new List<Score>();

        public Manager()
        {
            string path = Environment.GetEnvironmentVariable("GAMEJOLT_DATA");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            foreach (string[] words in File.ReadAllLines(path).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length == 3))
            {
                if (words[0] == "user")
                {
                    tokens[words[1]] = words[2];
                }
                else if (words[0] == "score")
                {
                    scores.Add(new Score { PlayerName = words[1], Value = int.Parse(words[2]) });
                }
            }
        }
    }

    public static class Scores
    {
        /// <summary>Adds the value under the signed-in user's name; with nobody signed in, adds nothing and answers false.</summary>
        public static void Add(int value, string text, int table, string extraData, Action<bool> callback)
        {
            User user = Manager.Instance.CurrentUser;
            if (user != null)
            {
                Manager.Instance.scores.Add(new Score { PlayerName = user.Name, Value = value });
            }
            callback(user != null);
        }

        /// <summary>The best scores, highest first; only the signed-in user's when asked.</summary>
        public static void Get(Action<Score[]> callback, int table, int limit, bool onlyUser)
        {
            string name = Manager.Instance.CurrentUser?.Name;
            callback(Manager.Instance.scores.Where(s => !onlyUser || s.PlayerName == name).OrderByDescending(s => s.Value).Take(limit).ToArray());
        }
    }
}

namespace GameJolt.API.Objects
{
    public class Score
    {
        public int Value;
        public string PlayerName;
    }

    public class User
    {
        public string Name { get; }
        readonly string token;

        public User(string name, string token)
        {
            Name = name;
            this.token = token;
        }

        /// <summary>True, and this user is the current one, when name and token match an account.</summary>
        public void SignIn(Action<bool> callback)
        {
            bool success = Manager.Instance.tokens.TryGetValue(Name, out string known) && known == token;
            if (success)
            {
                Manager.Instance.CurrentUser = this;
            }
            callback(success);
        }
    }
}
