/*
 * Polls the master-data job table on a timer and runs the jobs whose schedule is due. Each tick
 * stops the timer and loads the active jobs not flagged as processing. For each job whose
 * MustExecute is true, it sets the processing flag, builds an updater from the full configuration
 * through BatchUpdaterFactory and runs the batch. It then writes back the last-run date, time and
 * count. The timer restarts in finally, so ticks never overlap and polling continues after errors,
 * and nothing runs until StartTimer is called on the single lazily created instance.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;

namespace JalteTix.Logic.MasterDataManagement {
    internal class Scheduler {

        #region Singleton

        private static Scheduler instance;
        public static Scheduler Instance {
            get {
                if (instance == null) {
                    instance = new Scheduler();
                }
                return instance;
            }
        }

        private Scheduler() {

            DateTime now = DateTime.Now;
            // The seed is the sum of the current time parts, and the interval is drawn from 60000
            // up to but not including 120000 ms. Each instance therefore polls on a fixed interval
            // of one to two minutes, chosen at construction.
            Random rnd = new Random(now.Hour + DateTime.Now.Minute + DateTime.Now.Second + DateTime.Now.Millisecond);
            int milliseconds = rnd.Next(60000, 120000);

            timer = new System.Timers.Timer(Convert.ToDouble(milliseconds));
            // The timer is not started here; StartTimer must be called first.
            timer.Elapsed += this.timer_Elapsed;
        }

        #endregion Singleton

        #region Fields

        private System.Timers.Timer timer;

        #endregion Fields

        #region Methods

        public void StartTimer() {
            this.timer.Start();
        }

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            
            try {
                // Stopping first keeps the next Elapsed event from re-entering while a long batch
                // runs; the finally block restarts the timer.
                this.timer.Stop();
                                
                List<ScheduledObject> objectsConfig = this.GetScheduledObjects();
                foreach (ScheduledObject objectConfig in objectsConfig) {
                    // Jobs run one after another on the timer's thread. An exception from any job
                    // ends the pass for the remaining jobs until the next tick.
                    if (objectConfig.MustExecute()) {
                        // The flag is set before the batch runs, which excludes the job from
                        // GetScheduledObjects while it runs. If ProcessBatch throws,
                        // SetProcessingData is not reached and the flag stays Y, so the job also
                        // stays out of later polls.
                        objectConfig.SetProcessingFlag();
                        // The full row is reloaded here because ScheduledObject carries only the
                        // timing fields.
                        MasterDataManagementConfig config = MasterDataManagementConfig.Get(objectConfig.ObjectKey);
                        IBatchUpdater updater = BatchUpdaterFactory.CreateBatchUpdater(config);
                        updater.RowProcessed += new BatchUpdaterBase.RowProcessedHandler(updater_RowProcessed);
                        updater.ProcessBatch();
                        // Records completion and clears the processing flag.
                        objectConfig.SetProcessingData();
                    }
                }                                
            } catch (Exception ex) {
                Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                StatusBar.WriteError("Error in Master Data Scheduling");
            } finally {
                this.timer.Start();
            }
            
        }

        /// <summary>
        /// Logs each reported row at WARNING level with its key and error text.
        /// </summary>
        void updater_RowProcessed(BatchUpdaterBase.RowResult result) {
            Debug.WriteMessage(
                string.Format("MasterData scheduled update: {0} {1}", 
                    result.Key, 
                    result.ErrorMessage), 
                Debug.DebugLevel.WARNING);
        }

        private List<ScheduledObject> GetScheduledObjects() {

            List<ScheduledObject> objectsConfig = new List<ScheduledObject>();

            // ISNULL supplies defaults so the unboxing casts below never meet DBNull for these
            // columns, while the date columns are checked for DBNull instead. Only jobs that are
            // active (Y) and not flagged as processing are returned.
            string sql = QueryUtils.FormatQuery(@"
                SELECT
                    [Code]
                    ,[U_ActiveFrom]
                    ,[U_ActiveTo]
                    ,ISNULL([U_Recurrence],'') AS [U_Recurrence]
                    ,ISNULL([U_WeekDay],0) AS [U_WeekDay]
                    ,ISNULL([U_Month],0) AS [U_Month]
                    ,ISNULL([U_Day],0) AS [U_Day]
                    ,ISNULL([U_ExecTime],0) AS [U_ExecTime]
                    ,[U_LastExecDate]
                    ,ISNULL([U_LastExecTime],0) AS [U_LastExecTime]
                    ,ISNULL([U_ExecCount],0) AS [U_ExecCount]
                FROM [@RENROLOR_CUSTOM_MDM]
                WHERE ISNULL([U_Active],'') = 'Y'
                AND ISNULL([U_Processing],'') != 'Y'");

            using (DbDataReader reader = SQL.ExecuteReader(sql)) {
                while (reader.Read()) {
                    ScheduledObject objectConfig = new ScheduledObject();
                    objectConfig.ObjectKey = (string)reader["Code"];
                    // Missing bounds become MinValue and MaxValue, so an open start or end never
                    // blocks a run. A missing last-run date counts as earlier than today.
                    if (reader["U_ActiveFrom"] != DBNull.Value) {
                        objectConfig.ActiveFrom = (DateTime)reader["U_ActiveFrom"];
                    } else {
                        objectConfig.ActiveFrom = DateTime.MinValue;
                    }
                    if (reader["U_ActiveTo"] != DBNull.Value) {
                        objectConfig.ActiveTo = (DateTime)reader["U_ActiveTo"];
                    } else {
                        objectConfig.ActiveTo = DateTime.MaxValue;
                    }
                    objectConfig.Recurrence = (string)reader["U_Recurrence"];
                    // Unboxing casts need the column to come back as exactly int or short; any
                    // other numeric type throws InvalidCastException.
                    objectConfig.WeekDay = (int)reader["U_WeekDay"];
                    objectConfig.Month = (int)reader["U_Month"];
                    objectConfig.Day = (int)reader["U_Day"];
                    objectConfig.ExecTime = (short)reader["U_ExecTime"];
                    if (reader["U_LastExecDate"] != DBNull.Value) {
                        objectConfig.LastExecDate = (DateTime)reader["U_LastExecDate"];
                    } else {
                        objectConfig.LastExecDate = DateTime.MinValue;
                    }
                    objectConfig.LastExecTime = (short)reader["U_LastExecTime"];
                    objectConfig.ExecCount = (int)reader["U_ExecCount"];
                    objectsConfig.Add(objectConfig);
                }
            }

            return objectsConfig;
        }

        #endregion Methods

        /// <summary>
        /// A snapshot of one job row's timing fields, used to decide whether the job runs on this
        /// tick and to mark its progress.
        /// </summary>
        public class ScheduledObject {
            public string ObjectKey { get; set; }            
            public DateTime ActiveFrom { get; set; }
            public DateTime ActiveTo { get; set; }
            public string Recurrence { get; set; }
            public int WeekDay { get; set; }
            public int Month { get; set; }
            public int Day { get; set; }
            public short ExecTime { get; set; }
            public DateTime LastExecDate { get; set; }
            public short LastExecTime { get; set; }
            public int ExecCount { get; set; }

            /// <summary>
            /// All checks compare against the local clock at call time. Today must fall within
            /// ActiveFrom..ActiveTo, and the packed ExecTime must have been reached; for example,
            /// ExecTime 930 is reached from 09:30 onward. Recurrence 1 runs only while ExecCount is
            /// 0. D, W, M and A also need LastExecDate before today, so they run at most once per
            /// day: W when WeekDay equals today's weekday, M when Day equals today's day of month,
            /// and A when both Month and Day match.
            /// </summary>
            public bool MustExecute() {

                if (this.ActiveFrom > DateTime.Today) {
                    return false;
                }

                if (this.ActiveTo < DateTime.Today) {
                    return false;
                }

                int hourNow = DateTime.Now.Hour;
                int minuteNow = DateTime.Now.Minute;
                int dayOfWeek = (int)DateTime.Today.DayOfWeek;
                // DayOfWeek gives Sunday as 0. Mapping it to 7 makes Monday 1 through Sunday 7,
                // the range WeekDay is compared with.
                if (dayOfWeek == 0) {
                    dayOfWeek = 7;
                }
                short hourParDay = 0;
                short minPareDay = 0;
                GetTimeParts(this.ExecTime, out hourParDay, out minPareDay);
                bool timeReached = hourNow > hourParDay || (hourNow == hourParDay && minuteNow >= minPareDay);

                if (this.Recurrence == "1" && this.ExecCount == 0 && timeReached) {
                    return true;
                }

                if (this.Recurrence == "D" && timeReached && this.LastExecDate < DateTime.Today) {
                    return true;
                }

                if (this.Recurrence == "W" && timeReached && this.LastExecDate < DateTime.Today) {
                    if (this.WeekDay == dayOfWeek) {
                        return true;
                    }
                }

                if (this.Recurrence == "M" && timeReached && this.LastExecDate < DateTime.Today) {
                    if (this.Day == DateTime.Today.Day) {
                        return true;
                    }
                }

                if (this.Recurrence == "A" && timeReached && this.LastExecDate < DateTime.Today) {
                    if (this.Month == DateTime.Today.Month && this.Day == DateTime.Today.Day) {
                        return true;
                    }
                }

                return false;
            }

            private void GetTimeParts(short dbValue, out short hour, out short minute) {
                // Pads to four digits before splitting, so 930 becomes "0930", giving hour 9 and
                // minute 30, and 5 becomes "0005", giving 00:05.
                string value = dbValue.ToString("D4");
                hour = short.Parse(value.Substring(0, 2));
                minute = short.Parse(value.Substring(2, 2));
            }

            /// <summary>
            /// Marks the job as running, with single quotes in the key doubled for the SQL literal.
            /// </summary>
            public void SetProcessingFlag() {
                string sql = QueryUtils.FormatQuery(string.Format(
                    "UPDATE [@RENROLOR_CUSTOM_MDM] SET [U_Processing] = 'Y' WHERE [Code] = '{0}'", 
                    (this.ObjectKey ?? string.Empty).Replace("'", "''")));
                SQL.ExecuteNonQuery(sql);
            }

            public void SetProcessingData() {
                // Builds HHMM by concatenating the hour with the two-digit minute; for example,
                // 9:05 gives "905" and 14:07 gives "1407", the packing GetTimeParts reads.
                string hourNow = DateTime.Now.Hour + DateTime.Now.Minute.ToString("D2");
                short timeNow = short.Parse(hourNow);
                // Resets the processing flag, stores today's date as yyyyMMdd along with the
                // packed time, and increments ExecCount, treating a null count as 0.
                string sql = QueryUtils.FormatQuery(string.Format(@"
                    UPDATE [@RENROLOR_CUSTOM_MDM] 
                    SET 
                        [U_Processing] = 'N'
                        ,[U_LastExecDate] = '{1}'
                        ,[U_LastExecTime] = '{2}'
                        ,[U_ExecCount] = ISNULL([U_ExecCount],0) + 1
                    WHERE [Code] = '{0}'", 
                    (this.ObjectKey ?? string.Empty).Replace("'", "''"),
                    DateTime.Now.ToString("yyyyMMdd"),
                    timeNow.ToString()));
                SQL.ExecuteNonQuery(sql);

            }
        }
    }
}
