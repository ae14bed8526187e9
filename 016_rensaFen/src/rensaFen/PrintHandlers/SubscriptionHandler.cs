/*
 * Runs scheduled report subscriptions for the logged-in user on a timer. RegisterSubscriptions
 * loads the user's active subscription rows into a static list and starts the timer. On each tick,
 * SubscriptionChecker re-reads every listed subscription inside its own serializable transaction
 * and decides from the interval type and the last execution end whether it is due. A due
 * subscription goes to ExecuteSubscription and then to UpdateSub, which counts the run and stamps
 * its end time. ExecuteSubscription starts one job per enabled output action, and
 * ExecuteSubscriptionJob turns every row of the subscription's own query into a parameter table
 * for PrintHandling.PrintHandler. The timer and the list are static and shared by all calls, so
 * ticks find work only after RegisterSubscriptions, and StopSubscriptions drops the timer.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Management;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;


using SwissAddonFramework;
using SAPbobsCOM;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Utils;



using SwissAddonFramework.Messaging;

namespace rensaFen.PrintHandlers
{
    /// <summary>
    /// All members are static, so there is one schedule list and one timer per process, shared by
    /// every caller.
    /// </summary>
    class SubscriptionHandler
    {
        /// <summary>
        /// Milliseconds between checks. It is read only when RegisterSubscriptions sets the timer
        /// interval, so a new value takes effect at the next registration.
        /// </summary>
        public static int CONST_CHECK_INTERVAL = 30000; // 30 seconds
        /// <summary>
        /// Shared timer. It is null until the first RegisterSubscriptions call and again after
        /// StopSubscriptions, and it is stopped at the start of each check.
        /// </summary>
        private static Timer timer = null;
        /// <summary>
        /// Snapshot of MySubscriptions entries that the checker walks. Register and unregister
        /// replace it with a new list rather than clearing it, so a loop already enumerating the
        /// old list keeps walking that old list object.
        /// </summary>
        private static ArrayList mySubscriptionsToWatch = new ArrayList();
        
        /// <summary>
        /// Rebuilds the subscription snapshot for Globals.UserCode and (re)starts the timer.
        /// Stopping the timer first keeps a tick from starting while the list is refilled. The
        /// checker also calls this when a subscription row has been edited.
        /// </summary>
        public static void RegisterSubscriptions()
        {
            mySubscriptionsToWatch = new ArrayList();
            if (timer != null)
            {
                timer.Stop();
            }
            string userCode = Globals.UserCode;
            // Keeps rows that are active, addressed to this user or to everyone, and not yet
            // ended. U_T_User is a semicolon list wrapped in extra semicolons so LIKE matches
            // whole codes only: user "MGR" with U_T_User "ABC;MGR" tests ";ABC;MGR;" LIKE
            // "%;MGR;%" and matches, while user "MG" would not. An empty U_T_User matches every
            // user. U_T_EndAfter 2 limits by run count, 3 by end date, and any other value passes
            // both tests.
            string sql = @"SELECT [Code],[Name], ISNULL([U_T_StartDate],GETDATE()) AS U_T_StartDate,
            ISNULL([U_T_StartTime],'00:00') AS U_T_StartTime, 
            ISNULL([U_T_Seconds],60) AS U_T_Seconds, ISNULL([U_T_Weeks],1) AS U_T_Weeks,ISNULL([U_T_Days],1) AS U_T_Days,
            ISNULL([U_T_Day],1) AS U_T_Day, ISNULL([U_T_Month],1) AS U_T_Month,ISNULL([U_T_YearlyM],1) AS U_T_YearlyM,ISNULL([U_T_YearlyD],1) AS U_T_YearlyD,
            ISNULL([UpdateDate],[CreateDate]) AS UpdateDate,ISNULL([UpdateTime],[CreateTime]) AS UpdateTime,
            ISNULL([U_T_Interval],'W') AS U_T_Interval,
            ISNULL([U_T_Monday],'N') AS U_T_Monday, ISNULL([U_T_Tuesday],'N') AS U_T_Tuesday, 
            ISNULL([U_T_Wednesday],'N') AS U_T_Wednesday, ISNULL([U_T_Thursday],'N') AS U_T_Thursday, 
            ISNULL([U_T_Friday],'N') AS U_T_Friday, ISNULL([U_T_Saturday],'N') AS U_T_Saturday, 
            ISNULL([U_T_Sunday],'N') AS U_T_Sunday
            
            FROM [@TALLANIX_SUBSCR2] WHERE ((';' /**/+ ISNULL(CAST([U_T_User] AS NVARCHAR(4000)),'') /**/" + "+ ';') LIKE '%;" + EscapeSqlValue(userCode) + ";%' OR ISNULL(CAST([U_T_User] AS NVARCHAR(4000)),'') = '') AND [U_Active] = 'Y' AND ([U_T_EndAfter] = 2 AND ISNULL([U_NrOfRuns],-1) < ISNULL([U_T_NrOfOccs],999999999) OR [U_T_EndAfter] != 2) AND ([U_T_EndAfter] = 3 AND ISNULL([U_T_EndDate],GETDATE()) >= GETDATE() OR [U_T_EndAfter] != 3) ";
            // Newline-separated subscription names, used only for the debug message below.
            string subscriptionsToWatch = "";
            using(var dr = LayoutHelper.QueryUtils.ExecuteQueries(sql, true))
            {
                // Columns 4 to 12 are read by position, so the SELECT order above must stay in
                // step with these indexes. The ISNULL defaults in the query supply a value for
                // each schedule column so the typed getters have something to read.
                while(dr.Read())
                {
                    MySubscriptions mySub = new MySubscriptions();
                    mySub.Code = dr["Code"].ToString();
                    mySub.SubscriptionName = dr["Name"].ToString();
                    mySub.Seconds = dr.GetInt16(4);
                    mySub.Weeks = dr.GetInt16(5);
                    mySub.Days = dr.GetInt16(6);
                    mySub.Day = dr.GetInt16(7);
                    mySub.Month = dr.GetInt16(8);
                    mySub.YearlyM = dr.GetInt16(9);
                    mySub.YearlyD = dr.GetInt16(10);
                    // LastChanged and LastChangedTime record the row's last edit (update, else
                    // create), so the checker can notice a later edit and reload.
                    mySub.LastChanged = dr.GetDateTime(11);
                    // The time column is read as an Int16 and later compared as four-digit,
                    // zero-padded text.
                    mySub.LastChangedTime = dr.GetInt16(12);
                    mySub.Interval = dr["U_T_Interval"].ToString();
                    // A day flag is true only for the exact value "Y"; the query defaults missing
                    // flags to 'N'.
                    mySub.Mon = (dr["U_T_Monday"].ToString() == "Y");
                    mySub.Tue = (dr["U_T_Tuesday"].ToString() == "Y");
                    mySub.Wed = (dr["U_T_Wednesday"].ToString() == "Y");
                    mySub.Thu = (dr["U_T_Thursday"].ToString() == "Y");
                    mySub.Fri = (dr["U_T_Friday"].ToString() == "Y");
                    mySub.Sat = (dr["U_T_Saturday"].ToString() == "Y");
                    mySub.Sun = (dr["U_T_Sunday"].ToString() == "Y");
                    mySubscriptionsToWatch.Add(mySub);
                    subscriptionsToWatch += mySub.SubscriptionName + "\n";
                }
                // Logs only when at least one subscription was found.
                if (dr.HasRows)
                {
                    Debug.WriteMessage("User " + Globals.UserCode + " is listening to the following subscriptions:\n" + subscriptionsToWatch, Debug.DebugLevel.DEBUG);
                }

            }
            // The timer is created once and reused; StopSubscriptions is the only place that
            // clears it.
            if (timer == null)
            {
                timer = new Timer();
            }
            // Removing before adding leaves exactly one SubscriptionChecker attached when
            // RegisterSubscriptions runs more than once. Removing a handler that is not attached
            // does nothing.
            timer.Elapsed -= SubscriptionChecker;
            timer.Elapsed += SubscriptionChecker;
            timer.Interval = CONST_CHECK_INTERVAL; // set a check interval
            timer.Start();
        }

        /// <summary>
        /// Empties the snapshot so later ticks have nothing to check. The timer keeps running until
        /// StopSubscriptions.
        /// </summary>
        public static void UnregisterSubscriptions()
        {
            mySubscriptionsToWatch = new ArrayList();
        }

        /// <summary>
        /// In-memory copy of one subscription's schedule settings, taken at registration. Interval
        /// selects which fields SubscriptionChecker uses: S uses Seconds, D uses Days, W uses Weeks
        /// plus the day flags, M uses Month and Day, and A uses YearlyM and YearlyD.
        /// </summary>
        private class MySubscriptions
        {
            public string Code;
            public string SubscriptionName;
            public string Interval;
            public int Weeks;
            public int Days;
            public int Seconds;
            public int Day;
            public int Month;
            public int YearlyM;
            public int YearlyD;
            public int LastChangedTime;
            public bool Mon;
            public bool Tue;
            public bool Wed;
            public bool Thu;
            public bool Fri;
            public bool Sat;
            public bool Sun;
            public DateTime LastChanged;
        }

        /// <summary>
        /// Timer handler that walks the snapshot one subscription at a time. Each subscription gets
        /// its own connection and serializable transaction, opened with a dummy update on a shared
        /// row, so concurrent checks from other sessions block on that row until this transaction
        /// ends. Any exception, including the one thrown on purpose after a reload, rolls back that
        /// subscription's transaction, and the loop moves on to the next one.
        /// </summary>
        private static void SubscriptionChecker(object sender, ElapsedEventArgs e)
        {
            timer.Stop(); // stop the timer so all subscriptions are handled seriall o
            foreach (var v in mySubscriptionsToWatch)
            {
                MySubscriptions mysub = (MySubscriptions)v;
                System.Data.Common.DbTransaction dbTransaction = null;
                System.Data.Common.DbConnection connection;
                // Non-MSSQL databases go through ODBC with the shared connection string; MSSQL
                // uses SqlClient.
                if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.MSSQL)
                {
                    connection = new System.Data.Odbc.OdbcConnection(SwissAddonFramework.Utils.SQL.ConnectionString);
                }
                else
                {
                    connection = new System.Data.SqlClient.SqlConnection(SwissAddonFramework.Utils.SQL.ConnectionString);
                }
                try
                {
                    connection.Open();
                    // Serializable isolation holds the locks taken by the dummy update and the
                    // reads below until Commit or Rollback.
                    dbTransaction = connection.BeginTransaction(IsolationLevel.Serializable);
                    System.Data.Common.DbCommand cmd1 = connection.CreateCommand();

                    if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.MSSQL)
                    {
                        var cmd0 = connection.CreateCommand(); // set the schema because it might be something different then the 'current'
                        cmd0.CommandText = "SET SCHEMA \"" + B1Connector.GetB1Connector().Company.CompanyDB + "\"";
                        cmd0.Transaction = dbTransaction;
                        cmd0.ExecuteNonQuery();
                    }
                    cmd1.CommandText = LayoutHelper.QueryUtils.FormatQuery("UPDATE [@TALLANIX_CATEGORIES] SET  [Name] = [Name]  WHERE [Code] = 'DOC'"); // we lock the table with a dummy record update
                    cmd1.Transaction = dbTransaction;
                    cmd1.ExecuteNonQuery();

                    // sql0 returns a row only if the subscription is still active, has reached its
                    // start date and its daily start time, and has not ended. With no row, nothing
                    // is due and the loop body is skipped. Start times are compared as "HH:MM"
                    // text, so '08:30' <= '09:05' holds.
                    string sql0 = "";
                    if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.MSSQL)
                    {
                        // The non-MSSQL form quotes identifiers and uses IFNULL, CURRENT_TIMESTAMP
                        // and LEFT(CURRENT_TIME,5). ADD_SECONDS gives the start-date test half a
                        // second of slack.
                        sql0 = "SELECT \"U_T_ExeEndD\", CURRENT_TIMESTAMP AS \"CurrentDate\",IFNULL(\"UpdateDate\",\"CreateDate\") AS \"UpdateDate\",IFNULL(\"UpdateTime\",\"CreateTime\") AS \"UpdateTime\" FROM \"@TALLANIX_SUBSCR2\"" +
                               " WHERE IFNULL(\"U_Active\",'N') = 'Y' AND " +
                               " IFNULL(\"U_T_StartDate\",CURRENT_TIMESTAMP) <= ADD_SECONDS(CURRENT_TIMESTAMP,0.5) AND " +
                               "(\"U_T_EndAfter\" = 3 AND IFNULL(\"U_T_EndDate\",CURRENT_TIMESTAMP) >= CURRENT_TIMESTAMP OR \"U_T_EndAfter\" != 3) AND " +
                               "(\"U_T_EndAfter\" = 2 AND IFNULL(\"U_NrOfRuns\",-1) < IFNULL(\"U_T_NrOfOccs\",999999999) OR \"U_T_EndAfter\" != 2) AND " +
                               "IFNULL(\"U_T_StartTime\",'00:00') <= LEFT(CURRENT_TIME,5) AND " +
                               " \"Code\" = '" + EscapeSqlValue(mysub.Code) + "'";
                    }
                    else
                    {
                        // Same filter for MSSQL. CONVERT style 108 yields hh:mi:ss, and SUBSTRING
                        // keeps its first five characters for the start-time comparison.
                        sql0 = "SELECT U_T_ExeEndD, GETDATE() AS CurrentDate, ISNULL(UpdateDate,CreateDate) AS UpdateDate, ISNULL(UpdateTime,CreateTime) AS UpdateTime FROM [@TALLANIX_SUBSCR2]" +
                               " WHERE ISNULL(U_Active,'N') = 'Y' AND " +
                               "ISNULL(U_T_StartDate,GETDATE()) <= GETDATE() AND " +
                               "(U_T_EndAfter = 3 AND ISNULL(U_T_EndDate,GETDATE()) >= GETDATE() OR U_T_EndAfter != 3) AND " +
                               "(U_T_EndAfter = 2 AND ISNULL(U_NrOfRuns,-1) < ISNULL(U_T_NrOfOccs,999999999) OR U_T_EndAfter != 2) AND " +
                               "ISNULL(U_T_StartTime,'00:00') <= SUBSTRING(CONVERT(VARCHAR(8),GETDATE(),108),1,5) AND " +
                               " [Code] = '" + EscapeSqlValue(mysub.Code) + "'";
                    }

                    using (var dr = LayoutHelper.QueryUtils.ExecuteQueries(sql0, true))
                    {
                        while (dr.Read())
                        {
                            // Ordinals 2 and 3 are the UpdateDate and UpdateTime columns of sql0.
                            DateTime changeTime = dr.GetDateTime(2);
                            string changeTimeString = dr.GetInt16(3).ToString().PadLeft(4, '0');
                            // Dates are compared first, then times as four-digit text. A snapshot
                            // time of 905 becomes "0905", and a later edit at 1430 gives "1430",
                            // which sorts after it, so the subscription is reloaded.
                            if (changeTime > mysub.LastChanged || (changeTime == mysub.LastChanged && String.Compare(changeTimeString, mysub.LastChangedTime.ToString().PadLeft(4, '0')) > 0))
                            {
                                // Reloads the whole snapshot, which also restarts the timer, then
                                // throws so this subscription's transaction rolls back without
                                // running. The loop continues over the list it started with, still
                                // holding the old settings, and the edited subscription is checked
                                // with its new settings on a later tick.
                                UnregisterSubscriptions();
                                RegisterSubscriptions();
                                throw new Exception("Subscription " + mysub.Code + " changed...Restart Subscriptions");
                            }

                            DateTime tmpExeEndD;
                            // A subscription that never ran has no end date. DateTime.MinValue
                            // makes the elapsed time so large that every interval test below
                            // treats it as overdue; only the weekday, day-of-month and date
                            // conditions still apply.
                            if (!dr.IsDBNull(0))
                            {
                                tmpExeEndD = dr.GetDateTime(0);
                            }
                            else
                            {
                                tmpExeEndD = new DateTime();
                            }
                            // curDate comes from the database clock, so the schedule follows
                            // server time, not the client's.
                            DateTime curDate = dr.GetDateTime(1);
                            // An interval code with no case here is never executed by the checker.
                            switch (mysub.Interval)
                            {
                                case "S":
                                    // Example: with Seconds 60 and a last end at 10:00:00, a tick
                                    // at 10:00:45 skips and one at 10:01:15 runs. The timer
                                    // interval sets how fine the timing can be.
                                    if ((curDate - tmpExeEndD).TotalSeconds >= mysub.Seconds)
                                    {
                                        ExecuteSubscription(mysub.Code, false);
                                        UpdateSub(mysub.Code);
                                    }
                                    break;
                                case "D":
                                    // TotalDays is fractional. Days 1 with the last run ending at
                                    // 08:00 becomes due from 08:00 the next day, not from
                                    // midnight.
                                    if ((curDate - tmpExeEndD).TotalDays >= mysub.Days)
                                    {
                                        ExecuteSubscription(mysub.Code, false);
                                        UpdateSub(mysub.Code);
                                    }
                                    break;
                                case "W":
                                    // Requiring a full day since the last run keeps a weekly
                                    // subscription from firing twice on the same ticked day.
                                    if ((curDate - tmpExeEndD).TotalDays >= 1)
                                    {
                                        // Both dates are moved back to the Monday of their week
                                        // (Monday 1 to Sunday 7) and stripped of time, so the
                                        // difference counts whole calendar weeks. Example: last
                                        // run on a Thursday, now the Tuesday twelve days later.
                                        // The Mondays lie 3 days and 1 day before those dates, so
                                        // 12 - 1 + 3 = 14 days and tmpWeek is 2.
                                        int tmpDOWExeEnd = (int)tmpExeEndD.DayOfWeek;
                                        if (tmpDOWExeEnd == 0)
                                        {
                                            tmpDOWExeEnd = 7; // so sunday is 7 and not 0
                                        }
                                        DateTime tmpDate1 = tmpExeEndD.AddDays((tmpDOWExeEnd - 1) * -1);
                                        int tmpDOW = (int)curDate.DayOfWeek;
                                        if (tmpDOW == 0)
                                        {
                                            tmpDOW = 7; // so sunday is 7 and not 0
                                        }
                                        DateTime tmpDate2 = curDate.AddDays((tmpDOW - 1) * -1);

                                        tmpDate1 = new DateTime(tmpDate1.Year,tmpDate1.Month,tmpDate1.Day);
                                        tmpDate2 = new DateTime(tmpDate2.Year,tmpDate2.Month,tmpDate2.Day);

                                        double tmpDateDiff = (tmpDate2 - tmpDate1).TotalDays;
                                        int tmpWeek = (int) ((tmpDateDiff / 7));
                                        // Only today's weekday is tested, so at most one flag can
                                        // make this true.
                                        bool coWeekDay = false;
                                        if (mysub.Mon && curDate.DayOfWeek == DayOfWeek.Monday)
                                        {
                                            coWeekDay = true;
                                        }
                                        else if (mysub.Tue && curDate.DayOfWeek == DayOfWeek.Tuesday)
                                        {
                                            coWeekDay = true;
                                        }
                                        else if (mysub.Wed && curDate.DayOfWeek == DayOfWeek.Wednesday)
                                        {
                                            coWeekDay = true;
                                        }
                                        else if (mysub.Thu && curDate.DayOfWeek == DayOfWeek.Thursday)
                                        {
                                            coWeekDay = true;
                                        }
                                        else if (mysub.Fri && curDate.DayOfWeek == DayOfWeek.Friday)
                                        {
                                            coWeekDay = true;
                                        }
                                        else if (mysub.Sat && curDate.DayOfWeek == DayOfWeek.Saturday)
                                        {
                                            coWeekDay = true;
                                        }
                                        else if (mysub.Sun && curDate.DayOfWeek == DayOfWeek.Sunday)
                                        {
                                            coWeekDay = true;
                                        }
                                        // tmpWeek 0 means another ticked day in the same week as
                                        // the last run, which is allowed; otherwise at least Weeks
                                        // week boundaries must have passed. With Weeks 2, a
                                        // Monday-and-Thursday subscription that runs on Monday
                                        // also runs that Thursday, skips the next week, and runs
                                        // again in the week after.
                                        if (coWeekDay && (tmpWeek >= mysub.Weeks || tmpWeek == 0))
                                        {
                                            ExecuteSubscription(mysub.Code, false);
                                            UpdateSub(mysub.Code);
                                        }
                                    }
                                    break;
                                case "M":
                                    if ((curDate - tmpExeEndD).TotalDays >= 1)
                                    {
                                        int mthCur = curDate.Month;
                                        int mthLast = tmpExeEndD.Month;
                                        // Adds 12 months per year between the dates: last run in
                                        // November (11) of the previous year, now February (2)
                                        // gives 14 - 11 = 3 months.
                                        mthCur += (curDate.Year - tmpExeEndD.Year) * 12;
                                        int mthDif = mthCur - mthLast;
                                        // Runs on day Day of a month that is at least Month
                                        // calendar months after the last run's month. For example,
                                        // Month 3 and Day 10 with a last run in January make it
                                        // due on the 10th of April.
                                        if (mthDif >= mysub.Month && curDate.Day == mysub.Day)
                                        {
                                            ExecuteSubscription(mysub.Code, false);
                                            UpdateSub(mysub.Code);
                                        }
                                    }
                                    break;
                                case "A":
                                    // Yearly runs happen on the day matching YearlyM and YearlyD;
                                    // the one-day gap stops a second run later that same day.
                                    if ((curDate - tmpExeEndD).TotalDays >= 1 && curDate.Month == mysub.YearlyM && curDate.Day == mysub.YearlyD)
                                    {
                                        ExecuteSubscription(mysub.Code, false);
                                        UpdateSub(mysub.Code);
                                    }
                                    break;
                            }
                        }
                    }
                    // Committing releases the lock from the dummy update so other sessions can
                    // proceed.
                    dbTransaction.Commit();
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage("Exception in Subscriptionstarter: " + ex.Message, Debug.DebugLevel.DEBUG);
                    // A completed transaction has no Connection, so the check avoids rolling back
                    // one that is no longer active.
                    if (dbTransaction != null && dbTransaction.Connection != null) { dbTransaction.Rollback(); }
                }
                finally
                {
                    if (connection != null)
                    {
                        // Close errors are swallowed so the finally block always reaches
                        // timer.Start.
                        try { connection.Close(); }
                        catch (Exception) { }
                    }
                    timer.Start(); // restart the timer because all subscriptions could be handled, if not the timer is running anyway
                }
            }
        }

        /// <summary>
        /// Marks one execution as done. It clears U_T_InExecution, adds 1 to U_NrOfRuns (null
        /// counts as 0, so the first run stores 1) and sets U_T_ExeEndD. The checker measures
        /// intervals from U_T_ExeEndD, and the U_T_EndAfter 2 limit counts U_NrOfRuns.
        /// </summary>
        private static void UpdateSub(string code)
        {
            LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_SUBSCR2] SET " +
            " [U_T_InExecution] = '', [U_NrOfRuns] = ISNULL([U_NrOfRuns],0) + 1, [U_T_ExeEndD] = GETDATE() WHERE [Code] = '" + EscapeSqlValue(code) + "'", true);
        }

        /// <summary>
        /// Disposes the timer and nulls it so the next RegisterSubscriptions creates a fresh one.
        /// The snapshot list is left as it is.
        /// </summary>
        public static void StopSubscriptions()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Runs one subscription by code; an unknown code reads no row and does nothing. Test mode
        /// produces a single Preview job. Otherwise there is one job per action flag set to "Y", in
        /// the order Email, PDF, Print, Preview, and each job re-runs the subscription query.
        /// Errors go to the status bar and debug log and are not rethrown, so SubscriptionChecker
        /// still records the run through UpdateSub.
        /// </summary>
        public static void ExecuteSubscription(string subscriptionCode, bool test)
        {
            try
            {
                using (var subscriptionDr = LayoutHelper.QueryUtils.ExecuteQueries("SELECT * FROM [@TALLANIX_SUBSCR2] WHERE [Code] = '" + EscapeSqlValue(subscriptionCode) + "'", true))
                {
                    if (subscriptionDr.Read())
                    {
                        string lCol = subscriptionDr["U_M_ColLayDef"].ToString();
                        lCol = GetColumn(lCol);
                        if (test)
                        {
                            ExecuteSubscriptionJob(true, subscriptionCode, "Preview", lCol, subscriptionDr);
                        }
                        else
                        {
                            if (subscriptionDr["U_A_SendEmail"].ToString() == "Y")
                            {
                                ExecuteSubscriptionJob(false, subscriptionCode, "Email", lCol, subscriptionDr);
                            }

                            if (subscriptionDr["U_A_Export"].ToString() == "Y")
                            {
                                ExecuteSubscriptionJob(false, subscriptionCode, "PDF", lCol, subscriptionDr);
                            }

                            if (subscriptionDr["U_A_Print"].ToString() == "Y")
                            {
                                ExecuteSubscriptionJob(false, subscriptionCode, "Print", lCol, subscriptionDr);
                            }

                            if (subscriptionDr["U_A_Preview"].ToString() == "Y")
                            {
                                ExecuteSubscriptionJob(false, subscriptionCode, "Preview", lCol, subscriptionDr);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                StatusBar.WriteError("zenterel designer subscription[" + subscriptionCode + "] error: " + ex.Message.ToString());
                Debug.WriteMessage("zenterel designer: Subscription with Code " + subscriptionCode + " has an error: " + ex.ToString(), Debug.DebugLevel.ERROR);
            }

        }

        /// <summary>
        /// Builds one parameter table per row of the subscription's U_Query and passes them all as
        /// one batch to PrintHandling.PrintHandler with the given print mode. Within a row,
        /// AddToParam keeps the first value set for each key, so the order of the steps below
        /// decides which source wins.
        /// </summary>
        private static void ExecuteSubscriptionJob(bool test, string subscriptionCode, string printMode, string layoutDefCol, DbDataReader subscription)
        {
            Hashtable additionalColumn = new Hashtable();
            // Maps each query column, with the "@Q: " prefix removed, to the extra parameter keys
            // that receive its value; one column can feed several keys. A U_Column without the
            // prefix is stored under the empty name.
            string sql0 = "SELECT [U_LayoutId], [U_Column], [U_ParamKey] FROM [@TALLANIX_SUBSCRPARAM2] WHERE [Code] = '" + EscapeSqlValue(subscriptionCode) + "' ORDER BY [U_LayoutId]";
            using (var globalParams = LayoutHelper.QueryUtils.ExecuteQueries(sql0, true))
            {
                while (globalParams.Read())
                {
                    string lCol = GetColumn(globalParams["U_Column"].ToString()); // column comes with a prefix E.g: @Q:
                    string paramKey = globalParams["U_ParamKey"].ToString();
                    string lColKey = lCol;
                    if (!additionalColumn.Contains(lColKey))
                    {
                        additionalColumn.Add(lColKey, new ArrayList());
                    }
                    ((ArrayList)additionalColumn[lColKey]).Add(paramKey);
                }
            }

            // Each col value names the query column that supplies that item, or is empty when the
            // setting is static or unset.
            string subscriptionName = subscription["Name"].ToString();
            string colAdrTo = GetColumn(subscription["U_M_ColAdrTo"].ToString());
            string colAdrFrom = GetColumn(subscription["U_M_ColAdrFrom"].ToString());
            string colMailText = GetColumn(subscription["U_M_ColText"].ToString());
            string colSubject = GetColumn(subscription["U_M_ColSubject"].ToString());
            string colFileName = GetColumn(subscription["U_M_ColFileName"].ToString());
            string colPath = GetColumn(subscription["U_M_ColPath"].ToString());
            string colAttGroup = GetColumn(subscription["U_M_ColAttGrp"].ToString());
            string colFreeText = GetColumn(subscription["U_M_ColFreeT"].ToString());
            string colDocType = GetColumn(subscription["U_M_ColDocType"].ToString());
            string colLayout = GetColumn(subscription["U_M_ColLayDef"].ToString());

            PrintdefResolver s = new PrintdefResolver(printMode);
            s.paramList = new ArrayList();
            string sql1 = subscription["U_Query"].ToString();
            // A query shorter than three characters after trimming is replaced by a constant
            // one-row query, so exactly one job still runs with only the default and static
            // parameters.
            if (sql1.Trim().Length < 3)
            {
                sql1 = "SELECT '42' AS [TheAnswerToTheUniverse] /*FROM DUMMY*/"; // DODGY!!!
            }
            using (var dr = LayoutHelper.QueryUtils.ExecuteQueries(sql1, true))
            {
                int serialNo = 0;
                int testCnt = 0;
                while (dr.Read())
                {
                    // Test mode asks after every three rows, before the fourth, seventh and so on,
                    // whether to continue. Choosing Cancel (Button2) ends the loop, and the rows
                    // read so far are still passed on.
                    if (test && testCnt % 3 == 0 && testCnt > 0)
                    {
                        MessageBox.Buttons result = MessageBox.Show(LanguageManager.T("TALLANIX", "There are @num jobs to be tested. Do you wanna test more?").Replace("@num", testCnt.ToString()), "Ok", LanguageManager.T("TALLANIX", "Cancel"), MessageBox.Buttons.Button1);
                        if (result == MessageBox.Buttons.Button2)
                        {
                            break;
                        }
                    }
                    testCnt++;
                    // checkKeys is created per row and records which keys AddToParam has already
                    // set.
                    Hashtable htParams = new Hashtable();
                    Hashtable checkKeys = new Hashtable();
                    // add the required keys - Subscriptions will be handled different in Zenterel
                    // the following Params need to be provided for every Job:
                    string printDefId = subscription["U_NameId"].ToString();
                    // PrintDefId is added first so no query column of the same name can replace
                    // it.
                    AddToParam(serialNo, "PrintDefId", "A", printDefId, htParams, checkKeys);

                    // Defaults go into htParams directly without touching checkKeys, so the first
                    // AddToParam for a default key can still overwrite it.
                    LDParams.AddDefaultParams(htParams);

                    bool coCreateTempFile = false;
                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        string fieldName = dr.GetName(i);
                        string fieldValue = dr[fieldName].ToString();
                        // The type is taken from the value itself. A NULL value is System.DBNull,
                        // passes through the checks below, and gets its type from
                        // Globals.ParamTypes or "A".
                        string fieldType = dr[fieldName].GetType().ToString();
                        string paramType = "";

                        // Dates become yyyyMMdd text, and numbers use invariant culture, so 1234.5
                        // is always written with a dot.
                        if (fieldType == "System.DateTime")
                        {
                            paramType = "D";
                            fieldValue = dr.GetDateTime(i).ToString("yyyyMMdd");
                        }
                        else if (fieldType.Contains("Decimal"))
                        {
                            paramType = "N";
                            fieldValue = dr.GetDecimal(i).ToString(CultureInfo.InvariantCulture);
                        }
                        else if (fieldType.Contains("Double"))
                        {
                            paramType = "N";
                            fieldValue = dr.GetDouble(i).ToString(CultureInfo.InvariantCulture);
                        }
                        else if (fieldType.Contains("Float"))
                        {
                            paramType = "N";
                            fieldValue = dr.GetFloat(i).ToString(CultureInfo.InvariantCulture);
                        }

                        // Values that are neither dates nor numbers use the type registered for
                        // that field name, else "A".
                        if (paramType == "")
                        {
                            paramType = (string)Globals.ParamTypes[fieldName];
                        }
                        if (string.IsNullOrEmpty(paramType))
                        {
                            paramType = "A";
                        }

                        string lColKey = fieldName;
                        // Mapped extra keys are set before the special keys and the raw column
                        // name, so they win when a key collides.
                        if (additionalColumn.Contains(lColKey))
                        {
                            foreach (string paramKey in (ArrayList)additionalColumn[lColKey])
                            {
                                AddToParam(serialNo, paramKey, paramType, fieldValue, htParams, checkKeys);
                            }
                        }
                        // Special params:
                        if (fieldName == colAdrTo)
                        {
                            AddToParam(serialNo, "TALLANIX_SubscrEmailAdrTo", paramType, fieldValue, htParams, checkKeys);
                        }
                        if (fieldName == colLayout)
                        {
                            AddToParam(serialNo, "TALLANIX_SubscrLayoutId", paramType, fieldValue, htParams, checkKeys);
                        }
                        if (fieldName == colAdrFrom)
                        {
                            AddToParam(serialNo, "TALLANIX_SubscrEmailAdrFrom", paramType, fieldValue, htParams, checkKeys);
                        }
                        if (fieldName == colMailText)
                        {
                            AddToParam(serialNo, "TALLANIX_SubscrEmailText", paramType, fieldValue, htParams, checkKeys);
                        }
                        if (fieldName == colSubject)
                        {
                            AddToParam(serialNo, "TALLANIX_SubscrEmailSubject", paramType, fieldValue, htParams, checkKeys);
                        }
                        if (fieldName == colFileName)
                        {
                            AddToParam(serialNo, "TALLANIX_SubscrFileName", paramType, fieldValue, htParams, checkKeys);
                            coCreateTempFile = true;
                        }
                        if (fieldName == colPath)
                        {
                            AddToParam(serialNo, "TALLANIX_SubscrExportPath", paramType, fieldValue, htParams, checkKeys);

                        }
                        if (fieldName == colAttGroup)
                        {
                            AddToParam(serialNo, "AttGroup", paramType, fieldValue, htParams, checkKeys);
                        }
                        if (fieldName == colFreeText)
                        {
                            AddToParam(serialNo, "FreeText", paramType, fieldValue, htParams, checkKeys);
                        }
                        if (fieldName == colDocType)
                        {
                            AddToParam(serialNo, "FormType", paramType, fieldValue, htParams, checkKeys);
                        }
                        // Every column is also added under its own name, after the special keys,
                        // so a column named like a special key does not override the mappings
                        // above.
                        AddToParam(serialNo, fieldName, paramType, fieldValue, htParams, checkKeys);

                    }

                    string tmpStr = "";
                    // The row's LangCode parameter selects the language for the static text
                    // templates below.
                    string thisLang = ((FormParam)htParams["LangCode"]).paramVal;
                    // "@Static" settings take their text from the subscription row, translate it
                    // and fill placeholders from this row's parameters. Because the column loop
                    // has already run, templates can use any query column. A key already set
                    // earlier keeps its value through checkKeys.
                    if (subscription["U_M_ColAdrFrom"].ToString().StartsWith("@Static"))
                    {
                        tmpStr = LayoutHelper.LD.ReplaceTextParam(subscription["U_M_AdrFrom"].ToString(), thisLang);
                        tmpStr = Globals.ReplaceParam(tmpStr, htParams, true);
                        AddToParam(serialNo, "TALLANIX_SubscrEmailAdrFrom", "A", tmpStr, htParams, checkKeys);
                    }
                    else if (String.IsNullOrEmpty(subscription["U_M_ColAdrFrom"].ToString()))
                    {
                        // When no sender is configured at all, the current user's email address is
                        // used.
                        AddToParam(serialNo, "TALLANIX_SubscrEmailAdrFrom", "A", Globals.UserEmail, htParams, checkKeys);
                    }
                    if (subscription["U_M_ColAdrTo"].ToString().StartsWith("@Static"))
                    {
                        tmpStr = LayoutHelper.LD.ReplaceTextParam(subscription["U_M_AdrTo"].ToString(), thisLang);
                        tmpStr = Globals.ReplaceParam(tmpStr, htParams, true);

                        AddToParam(serialNo, "TALLANIX_SubscrEmailAdrTo", "A", tmpStr, htParams, checkKeys);
                    }
                    // The subject and the body text always get a value, from a static template or
                    // else a fixed default. A value set earlier by a column still takes
                    // precedence.
                    if (subscription["U_M_ColSubject"].ToString().StartsWith("@Static"))
                    {
                        tmpStr = LayoutHelper.LD.ReplaceTextParam(subscription["U_M_Subject"].ToString(), thisLang);
                        tmpStr = Globals.ReplaceParam(tmpStr, htParams, true);
                    }
                    else
                    {
                        tmpStr = LanguageManager.T("TALLANIX", "Automatic Email from Subscription") + ": " + subscriptionName;
                    }
                    AddToParam(serialNo, "TALLANIX_SubscrEmailSubject", "A", tmpStr, htParams, checkKeys);
                    if (subscription["U_M_ColText"].ToString().StartsWith("@Static"))
                    {
                        tmpStr = LayoutHelper.LD.ReplaceTextParam(subscription["U_M_Text"].ToString(), thisLang);
                        tmpStr = Globals.ReplaceParam(tmpStr, htParams, true);
                    }
                    else
                    {
                        tmpStr = "...";
                    }
                    AddToParam(serialNo, "TALLANIX_SubscrEmailText", "A", tmpStr, htParams, checkKeys);
                    // Without a doc-type column, the setting's text before " (" becomes FormType,
                    // so "X (Y)" gives "X". Text without " (" adds nothing.
                    if (colDocType == "")
                    {
                        string tmpDocType = subscription["U_M_ColDocType"].ToString();
                        int pos = tmpDocType.IndexOf(" (");
                        if (pos > -1)
                        {
                            tmpDocType = tmpDocType.Substring(0, pos);
                            AddToParam(serialNo, "FormType", "A", tmpDocType, htParams, checkKeys);
                        }
                    }
                    // Marks the job as coming from this subscription; test mode also adds an empty
                    // marker key.
                    AddToParam(serialNo, "TALLANIX_IsSubscription", "A", subscriptionName, htParams, checkKeys);
                    if (test)
                    {
                        AddToParam(serialNo, "TALLANIX_SubscrTestMode", "A", "", htParams, checkKeys);
                    }
                    // These assignments write paramVal on existing entries directly, bypassing
                    // checkKeys, so they override any value from the query.
                    if (printMode == "Preview")
                    {
                        ((FormParam)htParams["Preview"]).paramVal = "Y";
                    }
                    ((FormParam)htParams["BatchPrint"]).paramVal = "Y";
                    ((FormParam)htParams["PrintMode"]).paramVal = s.type.Replace("%", "");
                    s.paramList.Add(htParams);
                    // serialNo numbers the rows' jobs 0, 1, 2 and so on, and is stored in every
                    // FormParam of that row.
                    serialNo++;
                }
                // Runs once per call after all rows are collected, so a query with no rows still
                // reaches PrintHandler with an empty list.
                s.isDocPrinting = true;
                PrintHandling.PrintHandler(s);
            }
        }

        /// <summary>
        /// The first write wins per key within a row: a key already in checkKeys is ignored.
        /// Otherwise the new FormParam replaces any entry placed in ht by other means, such as the
        /// defaults.
        /// </summary>
        private static void AddToParam(int s, string paramKey, string typ, string colValue, Hashtable ht, Hashtable checkKeys)
        {
            if (!checkKeys.Contains(paramKey))
            {
                FormParam tmpParam = new FormParam(s, paramKey, typ, colValue);
                if (ht.Contains(paramKey))
                {
                    ht[paramKey] = tmpParam;
                }
                else
                {
                    ht.Add(paramKey, tmpParam);
                }
                checkKeys.Add(paramKey, "");
            }
        }

        private static string GetColumn(string col)
        {
            if (col.StartsWith("@Q: "))
            {
                return col.Replace("@Q: ", "");
            }
            return "";
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, so O'Brien becomes O''Brien;
        /// null stays null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
