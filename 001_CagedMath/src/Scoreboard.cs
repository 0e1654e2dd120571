using System;
using System.Collections.Generic;

namespace CagedMath
{
    public static class Scoreboard
    {
        /// <summary>
        /// Contains all the best scores for 
        /// every mode, for every number of digits,
        /// with the name of the "owner".
        /// </summary>
        public static List<Score> Scores { get; set; }
        /// <summary>
        /// Check whether the current time is equal or better than the time stored
        /// in the scoreboard list. Replaces the object with such time and name
        /// and returns true.
        /// </summary>
        /// <returns>true, if a new record has been set.</returns>
        public static bool IsNewRecord(Global.Difficulty diff, int size, int time)
        {
            // Adds the candidate first and then looks at where it lands. The new time is a record
            // unless it turns out to be the slowest of 11.
            bool result = true;

            // Make a new record object with all parameters set
            // and add it to the 'suspicious' list.
            Score record = new Score((int)diff, size, Global.ActiveProfile.Name, time);
            // Scores must already exist. This method does not create the list.
            Scores.Add(record);

            // Sort the list to avoid useless testings.
            // We need a comparer if we want faster sorting.
            ScoreComparer scorer = new ScoreComparer();
            // The sort orders by mode, then size, then ascending time. After it, each mode and
            // size group is contiguous, and its last index holds its slowest time.
            Scores.Sort(scorer);

            // Variables: 
            // Counting: for counting how many Scores of this mode and size
            // there are. If we reach 11, we have to remove the worst one.
            // lastIndex: the exact index of the existing replaceable record
            // i: the index of the current score
            int counting = 0;
            // Ends as the last index of the group, which is the slowest entry. This assumes the
            // group held at most 10 entries before the call.
            int lastIndex = 0;
            int i = 0;

            foreach (Score s in Scores)
            {
                // Check whether this is our list.
                if((diff == s.Diff) && (size == s.Size))
                {
                    counting++;
                    lastIndex = i;
                }
                i++;
            }

            // Remove the worst one if we have an excess of records.
            if(counting == 11)
            {
                // Reference equality tells whether the entry being dropped is the one just added.
                if(Scores[lastIndex] == record)
                    result = false;

                Scores.RemoveAt(lastIndex);
            }

            // Any entry into a group with fewer than 10 times counts as a record and is saved.
            if (result)
                Storage.SaveScoreboard();

            return result;
        }

        public static string GetRecord(Global.Difficulty diff, int size)
        {
            // Returns the first match, which is the fastest only while Scores is sorted the way
            // IsNewRecord leaves it.
            foreach (Score s in Scores)
            {
                if (diff == s.Diff && size == s.Size)
                {
                    TimeSpan ts = TimeSpan.FromMilliseconds(s.Time);
                    // Shows hours, minutes and seconds only; days and milliseconds are dropped.
                    // For example, 83500 ms gives "00:01:23".
                    return String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
                }
            }

            return Localization.GetString("NoRecord");
        }

        public static List<string> GetRecords(Global.Difficulty diff)
        {
            List<string> records = new List<string>();
            foreach (Score s in Scores)
            {
                
                if (s.Diff == diff)
                {
                    // Each entry is "size;name;time", with the time in raw milliseconds.
                    records.Add(s.Size + ";" + s.Name + ";" + s.Time);
                }
            }
            return records;
        }
    }

    public class Score : IComparable<Score>
    {
        /// <summary>
        /// Contains the in-fashion name, easier, 
        /// medium, hard and exercise.
        /// </summary>
        public Global.Difficulty Diff { get; set; }
        /// <summary>
        /// Contains the size, in number of digits, of the test.
        /// </summary>
        public int Size { get; set; }
        /// <summary>
        /// Contains the time taken to finish it.
        /// </summary>
        public int Time { get; set; }
        /// <summary>
        /// Contains the player name.
        /// </summary>
        public string Name { get; set; }

        public Score(int diff, int size, string name, int time)
        {
            Diff = (Global.Difficulty)diff;
            Size = size;
            Time = time;
            Name = name;
        }

        /// <summary>
        /// Orders by mode, then size, then time. It never returns 0, so equal times end up in an
        /// arbitrary order.
        /// </summary>
        public int CompareTo(Score obj)
        {
            if (Diff < obj.Diff)
                return -1;
            else if (this.Diff > obj.Diff)
                return 1;
            else
            {
                if (this.Size < obj.Size)
                    return -1;
                else if (this.Size > obj.Size)
                    return 1;
                else
                {
                    if (this.Time < obj.Time)
                        return -1;
                    else return 1;
                }
            }
        }
    }
    public class ScoreComparer : IComparer<Score>
    {
        public int Compare(Score x, Score y)
        {
            return x.CompareTo(y);
        }
    }
}
