/*
 * Keeps the task table and each task's progress for the current account. load reads a
 * comma-separated table resource into tasks grouped by type. loadRecord builds a default progress
 * record for every daily, one-time and event task and overlays saved values from a file in the
 * account's save folder; loadSinglePlayRecord then restores the day's single-play results. Game
 * code reports actions through finishTask, which finds matching targets among today's visible
 * tasks, advances their records, saves them, sends them through ProNetWorkMsg and unlocks
 * follow-up tasks. getTodayTaskList filters tasks by level, lock, time window and reward state and
 * orders them with sortValue, and getReward marks a finished task as rewarded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class tDataLib {
    /// <summary>
    /// Values run from 0 in declaration order, so kEvent is 1, kDaily 2, kOnce 3 and kSinglePlay 4.
    /// The table's type column stores these numbers, and sortValue multiplies them.
    /// </summary>
    public enum TaskType {
        kNone,
        kEvent,
        kDaily,
        kOnce,
        kSinglePlay,
    }
    /// <summary>
    /// These numbers are stored in the table's target columns. kNone (0) marks an unused target
    /// slot, and loadRecord treats that slot as already done.
    /// </summary>
    public enum TargetType {
        kNone,
        kLogin = 1,                 // 登录游戏  
        kPlayWith3Player,           // 玩3人  
        kPlayPratice,               // 进行练习  
        kPushMap,                   // 推到某地图  
        kInviteNewPlayer,           // 邀请新玩家  
        kBuyEasyMusic,              // 购买普通歌曲  
        kBuyNormalMusic,            // 购买困难歌曲  
        kBuyHardMusic,              // 购买超难歌曲  
        kAddFriend,                 // 添加好友  
        kAddPhoto,                  // 想歌曲添加照片  
        kSendGift,                  // 打赏歌曲  
        kModifyNickname,            // 修改昵称  
        kJoinBand,                  // 加入乐队  
        kAchieveWish,               // 实现歌曲的愿望  

        kOneStar = 15,              // 达成1星  
        kTwoStar = 16,              // 达成2星  
        kThreeStar = 17,            // 达成3星  
        kAllCombo = 18,             // 全连击  
        kMaster = 19,               // 全精准  

        kGet1StarInDiff1 = 21,      // 简单任意一关获得1星  
        kGet1StarInDiff2 = 22,      // 基础任意一关获得1星  
        kGet1StarInDiff3 = 23,      // 普通任意一关获得1星  
        kGet1StarInDiff4 = 24,      // 困难任意一关获得1星  
        kGet1StarInDiff5 = 25,      // 痴情任意一关获得1星  
        kGet1StarInDiff6 = 26,      // 疯狂任意一关获得1星  
        kGet1StarInDiff7 = 27,      // 变态任意一关获得1星  

        kFacebookShare = 100,       // 分享到社区  
    }
    /// <summary>
    /// One row of the task table. It is filled once by load and only read afterwards.
    /// </summary>
    public class Task {
        public int m_id;
        public string m_name;
        public TaskType m_taskType;
        /// <summary>
        /// checkCondition compares the default account's level against the inclusive range
        /// m_minLevel..m_maxLevel. load uses 1 and 99 when the cells are empty.
        /// </summary>
        public int m_minLevel;
        public int m_maxLevel;
        public bool m_isLocked;           // 初始是否是锁定的  
        public string m_startTime;        // 开始时间；格式：0000-00-00;00:00  
        public string m_endTime;          // 结束时间；格式：0000-00-00;00:00  
        public string m_periodTip;        // 时间段提示  
        public string m_taskTip;          // 任务提示  
        public string m_openUI;

        /// <summary>
        /// Ids of tasks whose records finishTask unlocks once this task's two targets are both
        /// done.
        /// </summary>
        public int[] m_unlockIds;
        public TargetType m_targetType1;
        public int m_targetValue1;
        public string m_targetTips1;
        public TargetType m_targetType2;
        public int m_targetValue2;
        public string m_targetTips2;

        public string m_rewardTips;      // 奖励列表提示，需要自己设定
        public string m_rewardItemMale;  // 奖励物品(男), 多个用';'隔开
        public string m_rewardItemFemale;// 奖励物品(女), 多个用';'隔开
        public int m_rewardExp;
        public int m_rewardPhysicalPower;
        public int m_rewardMoney;
        public int m_rewardDiamond;
    }

    /// <summary>
    /// Mutable progress for one task, keyed by task id in m_taskRecordDic. saveRecord writes one
    /// line per record.
    /// </summary>
    public class TaskRecord {
        public int m_id;
        public TaskType m_taskType;
        public bool m_isLocked;
        public bool m_isReward;
        public int m_rewardTime;
        public int m_target1Value;
        public int m_target2Value;
        public bool m_target1Done;
        public bool m_target2Done;

        public TaskRecord(int id, TaskType type, bool isLocked) {
            m_id = id;
            m_taskType = type;
            m_isLocked = isLocked;
            m_isReward = false;
            m_target1Value = 0;
            m_target2Value = 0;
            m_target1Done = false;
            m_target2Done = false;
        }

        /// <summary>
        /// A target slot whose type is kNone starts as done, so a task with one real target
        /// completes when that target does.
        /// </summary>
        public bool isDone() {
            return m_target1Done && m_target2Done;
        }
    }

    /// <summary>
    /// Holds the single-play results for one day, plus the money already collected from them.
    /// </summary>
    public class SinglePlayRecord {
        public class MusicRecord {
            public uint m_id;
            public int m_difficulty;
            public uint m_startTime;
            public int m_money;
        }

        public int m_gainedMoney;
        public List<MusicRecord> m_musicRecordList = new List<MusicRecord>();

        public int getPlayedCount() {
            return m_musicRecordList.Count;
        }

        /// <summary>
        /// Sums the money of the music records still in the list; for example, records of 30 and 20
        /// give 50. getSinglePlayReward empties the list, so the sum drops to 0 after a reward is
        /// collected.
        /// </summary>
        public int getPlayedMoney() {
            int money = 0;
            foreach (var record in m_musicRecordList) {
                money += record.m_money;
            }
            return money;
        }

        /// <summary>
        /// Resets the collected money as well as the list; clearMusicRecord keeps the money.
        /// </summary>
        public void clear() {
            m_gainedMoney = 0;
            m_musicRecordList.Clear();
        }

        public void clearMusicRecord() {
            m_musicRecordList.Clear();
        }
    }

    /// <summary>
    /// Tasks grouped by type in table order. Only types that have at least one row get a key, which
    /// is why readers check ContainsKey first.
    /// </summary>
    public Dictionary<TaskType, List<Task>> m_taskDic = new Dictionary<TaskType, List<Task>>();
    /// <summary>
    /// Progress records for daily, one-time and event tasks only; single-play tasks have no entry.
    /// </summary>
    public Dictionary<int, TaskRecord> m_taskRecordDic = new Dictionary<int, TaskRecord>();
    public SinglePlayRecord m_singlePlayRecord = new SinglePlayRecord();
    /// <summary>
    /// The date written at the top of the task record file. loadRecord moves it to the current UTC
    /// date after reading the file.
    /// </summary>
    public DateTime m_recordDate = DateTime.UtcNow.Date;
    /// <summary>
    /// The date read from the record file; it stays at the creation date when no file exists.
    /// loadSinglePlayRecord uses it to decide whether the saved single-play results are from today.
    /// </summary>
    private DateTime m_savedRecordDate = DateTime.UtcNow.Date;

    private tDataLib() {
    }

    /// <summary>
    /// Field separator shared by both record files. Saving and loading must use the same character,
    /// so changing it makes existing files unreadable.
    /// </summary>
    private static char SPLIT_CHARACTER;
    private static string TASK_RECORD_FILE = "TaskRecord.db";
    private static string SINGLE_PLAY_RECORD_FILE = "SinglePlayRecord.db";
    private static tDataLib sInstance;
    /// <summary>
    /// The loading order matters: loadRecord needs the table from load, and loadSinglePlayRecord
    /// reads the saved record date, which loadRecord sets.
    /// </summary>
    public static tDataLib getInstance() {
        // The instance is built on the first call. After ClearData, the next call reloads the
        // table and both record files.
        if (sInstance == null) {
            sInstance = new tDataLib();
            sInstance.load();
            sInstance.loadRecord();
            sInstance.loadSinglePlayRecord();
        }
        return sInstance;
    }
    /// <summary>
    /// Drops in-memory state only; the saved record files are left as they are.
    /// </summary>
    public static void ClearData() {
        if (sInstance != null) {
            sInstance.m_taskDic.Clear();
            sInstance.m_taskRecordDic.Clear();
            sInstance.m_singlePlayRecord.clear();
            sInstance = null;
        }
    }

    /// <summary>
    /// Scans every type list and returns the first task with a matching id, or null when no task
    /// has it.
    /// </summary>
    public Task getTaskByID(int id) {
        foreach (var key in m_taskDic.Keys) {
            List<Task> list = m_taskDic[key];
            foreach (var item in list) {
                if (item.m_id == id) {
                    return item;
                }
            }
        }
        return null;
    }

    private void load() {
        m_taskDic.Clear();

        string songConfigFilePath = LanguageUtil.getLanguagePath("Task");
        UnityEngine.Object resPackObj = ResManager.Load(songConfigFilePath);
        TextAsset songAsset = resPackObj as TextAsset;
        // Both CR and LF are separators and empty entries are removed, so CRLF endings and blank
        // lines yield no rows.
        string[] lines = songAsset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        // Starts at 1 to skip the header row. The index is reported in the error log for a bad
        // row.
        for (int index = 1; index < lines.Length; index++) {
            try {
                string line = lines[index];
                Task task = new Task();
                // A plain comma split, so no cell may contain a comma. A row needs 25 cells
                // (indices 0 to 24); a shorter row throws and is skipped by the catch.
                string[] datas = line.Split(',');
                task.m_id = int.Parse(datas[0]);
                task.m_name =  datas[1];
                // An empty type cell gives kNone (0). Such tasks are stored under kNone, and
                // getTodayTaskList never lists them.
                task.m_taskType =  string.IsNullOrEmpty(datas[2]) ? 0 : (TaskType)int.Parse(datas[2]);
                task.m_minLevel = string.IsNullOrEmpty(datas[3]) ? 1 : int.Parse(datas[3]);
                task.m_maxLevel = string.IsNullOrEmpty(datas[4]) ? 99 : int.Parse(datas[4]);
                // The task starts locked only when the cell is exactly 1; an empty cell or any
                // other number leaves it unlocked.
                task.m_isLocked = (string.IsNullOrEmpty(datas[5]) ? 0 : int.Parse(datas[5]) == 1 ? 1 : 0) != 0;
                task.m_startTime = datas[6];
                task.m_endTime = datas[7];
                task.m_periodTip = datas[8];
                task.m_taskTip = datas[9];
                task.m_openUI = datas[10];
                
                // Unlock ids are ';'-separated. An empty cell gives an empty array, and a
                // non-numeric id throws, which skips the whole row.
                string[] unlockIdStrs = string.IsNullOrEmpty(datas[11]) ? new string[0] : datas[11].Split(';');
                task.m_unlockIds = new int[unlockIdStrs.Length];
                for (int ii = 0; ii < unlockIdStrs.Length; ii++) {
                    task.m_unlockIds[ii] = int.Parse(unlockIdStrs[ii]);
                }
                task.m_targetType1 = (TargetType)(string.IsNullOrEmpty(datas[12]) ? 0 : int.Parse(datas[12]));
                task.m_targetValue1 = string.IsNullOrEmpty(datas[13]) ? 0 : int.Parse(datas[13]);
                task.m_targetTips1 = datas[14];
                task.m_targetType2 = (TargetType)(string.IsNullOrEmpty(datas[15]) ? 0 : int.Parse(datas[15]));
                task.m_targetValue2 = string.IsNullOrEmpty(datas[16]) ? 0 : int.Parse(datas[16]);
                task.m_targetTips2 = datas[17];
                task.m_rewardTips = datas[18];
                task.m_rewardItemMale = datas[19];
                task.m_rewardItemFemale = datas[20];
                task.m_rewardExp = string.IsNullOrEmpty(datas[21]) ? 0 : int.Parse(datas[21]);
                task.m_rewardPhysicalPower = string.IsNullOrEmpty(datas[22]) ? 0 : int.Parse(datas[22]);
                task.m_rewardMoney = string.IsNullOrEmpty(datas[23]) ? 0 : int.Parse(datas[23]);
                task.m_rewardDiamond = string.IsNullOrEmpty(datas[24]) ? 0 : int.Parse(datas[24]);

                // Creates the list for a type on its first row, then appends, so rows keep their
                // table order within each type.
                if (!m_taskDic.ContainsKey(task.m_taskType)) {
                    m_taskDic.Add(task.m_taskType, new List<Task>());
                }
                m_taskDic[task.m_taskType].Add(task);
            } catch  {
                Debug.LogError("Load task [line " + index + "] failed.");
                // A bad row is skipped; the rows after it still load.
                continue;
            }
        }
    }
    /// <summary>
    /// Rebuilds records in two passes: first defaults from the table, then values from the saved
    /// file. Rows in the file can only fill records the table defined.
    /// </summary>
    private void loadRecord() { 
        m_taskRecordDic.Clear();
        List<Task> conditionTaskList;

        // Task ids must be unique across daily, one-time and event rows, because Dictionary.Add
        // throws on a repeated key and this part runs outside any try.
        conditionTaskList = m_taskDic.ContainsKey(TaskType.kDaily) ? m_taskDic[TaskType.kDaily] : new List<Task>();
        foreach (var task in conditionTaskList) {
            TaskRecord record = new TaskRecord(task.m_id, TaskType.kDaily, task.m_isLocked); 
            m_taskRecordDic.Add(task.m_id, record);
            // Empty target slots are marked done here, so isDone only waits on the slots the table
            // uses.
            if (task.m_targetType1 == TargetType.kNone) {
                record.m_target1Done = true;
            }
            if (task.m_targetType2 == TargetType.kNone) {
                record.m_target2Done = true;
            }
        }
        conditionTaskList = m_taskDic.ContainsKey(TaskType.kOnce) ? m_taskDic[TaskType.kOnce] : new List<Task>();
        foreach (var task in conditionTaskList) {
            TaskRecord record = new TaskRecord(task.m_id, TaskType.kOnce, task.m_isLocked);
            m_taskRecordDic.Add(task.m_id, record);
            if (task.m_targetType1 == TargetType.kNone) {
                record.m_target1Done = true;
            }
            if (task.m_targetType2 == TargetType.kNone) {
                record.m_target2Done = true;
            }
        }
        conditionTaskList = m_taskDic.ContainsKey(TaskType.kEvent) ? m_taskDic[TaskType.kEvent] : new List<Task>();
        foreach (var task in conditionTaskList) {
            TaskRecord record = new TaskRecord(task.m_id, TaskType.kEvent, task.m_isLocked);
            m_taskRecordDic.Add(task.m_id, record);
            if (task.m_targetType1 == TargetType.kNone) {
                record.m_target1Done = true;
            }
            if (task.m_targetType2 == TargetType.kNone) {
                record.m_target2Done = true;
            }
        }

        // With no saved file, every record keeps its table defaults, and both dates stay at the
        // current UTC date.
        string recordPath = dLocalAccountList.getInstance().getSaveFolder() + "/" + TASK_RECORD_FILE;
        if (!File.Exists(recordPath)) {
            return;
        }

        try {
            StreamReader sr = File.OpenText(recordPath);
            int index = 0;
            string line = string.Empty;
            while ((line = sr.ReadLine()) != null) {
                if (index == 0) {
                    // The first line is the date from saveRecord, written with DateTime.ToString
                    // and read back with DateTime.Parse.
                    m_recordDate = DateTime.Parse(line);
                    m_savedRecordDate = m_recordDate;
                } else {
                    // Each later line holds eight fields: id, type, locked, rewarded, value1,
                    // value2, done1, done2, with 1 meaning true.
                    string[] datas = line.Split(SPLIT_CHARACTER);
                    int id = int.Parse(datas[0]);
                    // An id that is no longer in the table is skipped, and reading goes on with
                    // the next record.
                    TaskRecord record;
                    if (!m_taskRecordDic.TryGetValue(id, out record)) {
                        continue;
                    }
                    // Daily records saved on an earlier date are skipped, so they keep fresh
                    // defaults. For example, a file dated yesterday leaves today's daily progress
                    // at zero with rewards unclaimed; one-time and event records load regardless
                    // of date.
                    if (record.m_taskType == TaskType.kDaily) {
                        if (m_recordDate.CompareTo(DateTime.UtcNow.Date) != 0) {
                            continue;
                        }
                    } 
                    record.m_id = id;
                    // The stored type replaces the one set from the table.
                    record.m_taskType = (TaskType)(int.Parse(datas[1]));
                    record.m_isLocked = int.Parse(datas[2]) == 1 ? true : false;
                    record.m_isReward = int.Parse(datas[3]) == 1 ? true : false;
                    record.m_target1Value = int.Parse(datas[4]);
                    record.m_target2Value = int.Parse(datas[5]);
                    record.m_target1Done = int.Parse(datas[6]) == 1 ? true : false;
                    record.m_target2Done = int.Parse(datas[7]) == 1 ? true : false;
                }
                index++;
            }
            // After reading, m_recordDate is set to today, so the next saveRecord stamps the file
            // with the date these records were loaded on.
            sr.Close();

            // 保存不需要保存昨天的今日任务 
            m_recordDate = DateTime.UtcNow.Date;
        } catch (Exception e) {
            // A parse error ends reading at that line. Records read before it keep the file
            // values, and the rest keep their defaults.
            Debug.LogError("Load Task Record Failed.");
            return;
        }
    }
    /// <summary>
    /// Rewrites the whole file: it deletes the old file, then writes the date line and one line per
    /// record in dictionary order.
    /// </summary>
    public void saveRecord() {
        string recordPath = dLocalAccountList.getInstance().getSaveFolder() + "/" + TASK_RECORD_FILE;
        if (File.Exists(recordPath)) {
            File.Delete(recordPath);
        }
        StreamWriter file = File.CreateText(recordPath);

        file.WriteLine(m_recordDate.ToString());
        foreach (var record in m_taskRecordDic.Values) {
            string content = record.m_id.ToString() + SPLIT_CHARACTER +
                              ((int)record.m_taskType).ToString() + SPLIT_CHARACTER +
                              (record.m_isLocked ? "1" : "0") + SPLIT_CHARACTER +
                              (record.m_isReward ? "1" : "0") + SPLIT_CHARACTER + 
                              record.m_target1Value.ToString() + SPLIT_CHARACTER + 
                              record.m_target2Value.ToString() + SPLIT_CHARACTER + 
                              (record.m_target1Done ? "1" : "0") + SPLIT_CHARACTER + 
                              (record.m_target2Done ? "1" : "0");
                              
            file.WriteLine(content);
        }

        file.Flush();
        file.Close();
    }
    /// <summary>
    /// Public, but getInstance calls it after loadRecord because it depends on m_savedRecordDate.
    /// </summary>
    public void loadSinglePlayRecord() {
        m_singlePlayRecord.clear();
        // When the task file was saved on another day, or when there was no file and the date
        // stays today, the rule applies as written: only a file dated today lets the single-play
        // results load. Otherwise the results start empty.
        if (m_savedRecordDate.CompareTo(DateTime.UtcNow.Date) != 0) {
            return;
        }
        string playRecordPath = dLocalAccountList.getInstance().getSaveFolder() + "/" + SINGLE_PLAY_RECORD_FILE;
        if (!File.Exists(playRecordPath)) {
            return;
        }

        try {
            StreamReader sr = File.OpenText(playRecordPath);
            int index = 0;
            string line = string.Empty;
            while ((line = sr.ReadLine()) != null) {
                if (index == 0) {
                    // The first line is the collected money, and an empty line reads as 0. Each
                    // later line is one music record with four fields: id, difficulty, start time,
                    // money.
                    m_singlePlayRecord.m_gainedMoney = string.IsNullOrEmpty(line) ? 0 : int.Parse(line);
                } else {
                    string[] datas = line.Split(SPLIT_CHARACTER);
                    SinglePlayRecord.MusicRecord playRecord = new SinglePlayRecord.MusicRecord();
                    playRecord.m_id = uint.Parse(datas[0]);
                    playRecord.m_difficulty = int.Parse(datas[1]);
                    playRecord.m_startTime = uint.Parse(datas[2]);
                    playRecord.m_money = int.Parse(datas[3]);

                    m_singlePlayRecord.m_musicRecordList.Add(playRecord);
                }
                index++;
            }
            sr.Close();
        } catch (Exception e) {
            Debug.LogError("Load Single Play Record Failed.");
            return;
        }
    }
    /// <summary>
    /// Uses the same layout loadSinglePlayRecord reads: money first, then one line per music
    /// record.
    /// </summary>
    public void saveSinglePlayRecord() {
        string playRecordPath = dLocalAccountList.getInstance().getSaveFolder() + "/" + SINGLE_PLAY_RECORD_FILE;
        if (File.Exists(playRecordPath)) {
            File.Delete(playRecordPath);
        }
        StreamWriter file = File.CreateText(playRecordPath);

        file.WriteLine(m_singlePlayRecord.m_gainedMoney.ToString());
        foreach (var record in m_singlePlayRecord.m_musicRecordList) {
            string content = record.m_id.ToString() + SPLIT_CHARACTER +
                record.m_difficulty.ToString() + SPLIT_CHARACTER +
                record.m_startTime.ToString() + SPLIT_CHARACTER +
                record.m_money.ToString();
            file.WriteLine(content);
        }

        file.Flush();
        file.Close();
    }

    /// <summary>
    /// Lower values sort first. A kOnce task (type 3) with id 2005 starts at 2005 - 30000 = -27995.
    /// It becomes -200027995 if done but not rewarded, -100027995 if not done, and stays -27995
    /// once rewarded. Single-play tasks always sink by 300000000 and event tasks by 100000000, so
    /// the order is single-play, then done-but-unrewarded, then unfinished and event tasks, then
    /// rewarded. Within a group, a higher type number comes first, then a lower id.
    /// </summary>
    private int sortValue(Task task) {
        int result = task.m_id - (int)task.m_taskType * 10000;
        if (task.m_taskType == TaskType.kEvent) {
            result -= 100000000;
        } else if (task.m_taskType == TaskType.kSinglePlay) {
            result -= 300000000;
        } else {
            // Indexes the record directly, so it relies on loadRecord having made a record for
            // every daily and one-time task.
            var recrod = m_taskRecordDic[task.m_id];
            if (recrod.isDone()) {
                if (!recrod.m_isReward) {
                    result -= 200000000;
                }
            } else {
                result -= 100000000;
            }
        }

        return result;
    }
    /// <summary>
    /// A task is visible only when the account level is in range, the task is unlocked, the current
    /// time is inside its window, and, for daily, one-time and event tasks, its reward has not been
    /// taken.
    /// </summary>
    private bool checkCondition(Task task) {
        var curAccount = dLocalAccountList.getInstance().getDefaultAccount();
        if (task.m_minLevel <= curAccount.m_level && curAccount.m_level <= task.m_maxLevel) {
            var taskRecord = m_taskRecordDic[task.m_id];
            // The task is hidden only when both the table and the record say locked; an unlocked
            // record (set by finishTask) overrides the table.
            if (!task.m_isLocked || !taskRecord.m_isLocked) { 
                if (!string.IsNullOrEmpty(task.m_startTime)) {
                    // A value of five numbers, year-month-day;hour:minute as documented (or all
                    // ';'-separated), is checked; any other shape leaves that end of the window
                    // open. The times are compared as UTC.
                    string[] dates = task.m_startTime.Split(new char[] { ';', '-', ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (dates.Length == 5) {
                        DateTime starTime = new DateTime(int.Parse(dates[0]), int.Parse(dates[1]), int.Parse(dates[2]), int.Parse(dates[3]), int.Parse(dates[4]), 0);
                        if (DateTime.UtcNow.CompareTo(starTime) < 0) {
                            return false;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(task.m_endTime)) {
                    string[] dates = task.m_endTime.Split(new char[] { ';', '-', ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (dates.Length == 5) {
                        DateTime endTime = new DateTime(int.Parse(dates[0]), int.Parse(dates[1]), int.Parse(dates[2]), int.Parse(dates[3]), int.Parse(dates[4]), 0);
                        if (DateTime.UtcNow.CompareTo(endTime) > 0) {
                            return false;
                        }
                    }
                }
                // Other types reaching here, such as kNone, always pass this step. Only reward
                // state can hide a daily, one-time or event task.
                if (task.m_taskType == TaskType.kOnce || task.m_taskType == TaskType.kDaily || task.m_taskType == TaskType.kEvent) {
                    if (!taskRecord.m_isReward) {
                        return true;
                    }
                } else {
                    return true;
                }
            }
        }
        return false;
    }
    // 今天应该显示的任务列表，包含是否已领奖的  
    public List<tDataLib.Task> getTodayTaskList() {
        // Saving and then reloading starts a new day. Yesterday's date is written, so loadRecord
        // resets the daily records before the list is built.
        saveRecord();
        loadRecord();

        List<tDataLib.Task> taskList = new List<Task>();

        // 单机  
        if (m_singlePlayRecord.getPlayedMoney() > 0 && m_taskDic.ContainsKey(TaskType.kSinglePlay)) {
            taskList.AddRange(m_taskDic[TaskType.kSinglePlay]);
        }

        // 一次性
        if (m_taskDic.ContainsKey(TaskType.kOnce)) {
            var onceTaskList = m_taskDic[TaskType.kOnce];
            foreach (var task in onceTaskList) {
                if (checkCondition(task)) {
                    taskList.Add(task);
                }
            }
        }
        // 每日
        if (m_taskDic.ContainsKey(TaskType.kDaily)) {
            var dailyTaskList = m_taskDic[TaskType.kDaily];
            foreach (var task in dailyTaskList) {
                if (checkCondition(task)) {
                    taskList.Add(task);
                }
            }
        }
        // 活动  
        if (m_taskDic.ContainsKey(TaskType.kEvent)) {
            var eventTaskList = m_taskDic[TaskType.kEvent];
            foreach (var task in eventTaskList) {
                if (checkCondition(task)) {
                    taskList.Add(task);
                }
            }
        }

        // 未完成的 > 未领取的 > 已领取的， 根据taskId排序  
        for (int i = 1; i < taskList.Count; i++) {
            for(int j = i; j > 0; j--) {
                var task1 = taskList[j];
                int value1 = sortValue(task1);

                var task2 = taskList[j - 1];
                int value2 = sortValue(task2);

                if (value1 < value2) {
                    var tmp = task1;
                    taskList[j] = task2;
                    taskList[j - 1] = tmp;
                } else {
                    break;
                }
            }
        }

        return taskList;
    }
    /// <summary>
    /// True when the list holds any single-play task or any done task whose reward is unclaimed.
    /// Calling it also saves and reloads records through getTodayTaskList.
    /// </summary>
    public bool hasNonRewardTask() {
        var taskList = getTodayTaskList();
        foreach (var task in taskList) {
            if (task.m_taskType == TaskType.kSinglePlay) {
                return true;
            }
            var record = m_taskRecordDic[task.m_id];
            if (!record.m_isReward && record.isDone()) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the visible tasks that use the given target type, with targetNOs filled in parallel:
    /// 1 or 2, meaning which slot matched. When both slots match, slot 1 wins.
    /// </summary>
    private List<Task> hasTaskInTodayList(TargetType type, ref List<int> targetNOs) {
        targetNOs.Clear();
        List<tDataLib.Task> taskList = new List<Task>();
        //根据任务类型判断是否在今天的任务列表中
        List<tDataLib.Task> todayTaskList = getTodayTaskList();
        foreach (var item in todayTaskList) {
            if (type == item.m_targetType1) {
                targetNOs.Add(1);
                taskList.Add(item);
                continue;
            } else if (type == item.m_targetType2) {
                targetNOs.Add(2);
                taskList.Add(item);
                continue;
            }
        }

        return taskList;
    }

    /// <summary>
    /// Writes every record's fields to the Unity log between start and end markers.
    /// </summary>
    private void DebugRecord() {
        Debug.Log("============== Start");
        foreach (var record in m_taskRecordDic.Values) {
            Debug.Log(record.m_id + ", " + record.m_taskType + ", lock:" + record.m_isLocked + ", isReward:" + record.m_isReward + ", value1:" + record.m_target1Value + ", value2:" + record.m_target2Value + ", done1:" + record.m_target1Done + ", done2:" + record.m_target2Done);
        }

        Debug.Log("============== End");
    }

    /// <summary>
    /// targetValue is compared only for the match-type targets such as kPushMap and the star
    /// targets; counting targets ignore it.
    /// </summary>
    public void finishTask(TargetType type, int targetValue = 0) {
        List<int> targetNOs = new List<int>();
        List<Task> taskList = hasTaskInTodayList(type, ref targetNOs);

        if (taskList.Count == 0) {
            return;
        }

        for (int i = 0; i < taskList.Count; i++) {
            Task task = taskList[i];
            TaskRecord taskRec = m_taskRecordDic[task.m_id];

            // 任务未完成  
            if (!taskRec.m_target1Done && targetNOs[i] == 1 || !taskRec.m_target2Done && targetNOs[i] == 2) {
                switch (type) {
                case TargetType.kLogin:
                case TargetType.kPlayWith3Player:
                case TargetType.kPlayPratice:
                case TargetType.kGet1StarInDiff1:
                case TargetType.kGet1StarInDiff2:
                case TargetType.kGet1StarInDiff3:
                case TargetType.kGet1StarInDiff4:
                case TargetType.kGet1StarInDiff5:
                case TargetType.kGet1StarInDiff6:
                case TargetType.kGet1StarInDiff7:
                case TargetType.kFacebookShare: {
                        // Counting targets add one per call and are capped at the table value.
                        // With a target of 3, the third call sets the value to 3 and marks the
                        // slot done. A table value of 0 completes on the first call.
                        if (targetNOs[i] == 1) {
                            taskRec.m_target1Value += 1;
                            if (taskRec.m_target1Value >= task.m_targetValue1) {
                                taskRec.m_target1Value = task.m_targetValue1;
                                taskRec.m_target1Done = true;
                            }
                        } else if (targetNOs[i] == 2) {
                            taskRec.m_target2Value += 1;
                            if (taskRec.m_target2Value >= task.m_targetValue2) {
                                taskRec.m_target2Value = task.m_targetValue2;
                                taskRec.m_target2Done = true;
                            }
                        }
                    }
                    break;
                case TargetType.kPushMap: 
                case TargetType.kOneStar:
                case TargetType.kTwoStar:
                case TargetType.kThreeStar:
                case TargetType.kAllCombo:
                case TargetType.kMaster: {
                        // These targets complete only when the reported value equals the table
                        // value exactly; any other value leaves the record unchanged.
                        if (targetNOs[i] == 1 && task.m_targetValue1 == targetValue) {
                            taskRec.m_target1Done = true;
                        } else if (targetNOs[i] == 2 && task.m_targetValue2 == targetValue) {
                            taskRec.m_target2Done = true;
                        }
                    }
                    break;
                case TargetType.kInviteNewPlayer:
                case TargetType.kBuyEasyMusic:
                case TargetType.kBuyNormalMusic:
                case TargetType.kBuyHardMusic:
                case TargetType.kAddFriend:
                case TargetType.kAddPhoto:
                case TargetType.kSendGift:
                case TargetType.kModifyNickname:
                case TargetType.kJoinBand:
                case TargetType.kAchieveWish: {
                        // These targets only increase the counter; nothing in this method marks
                        // them done.
                        if (targetNOs[i] == 1) {
                            taskRec.m_target1Value++;
                        } else if (targetNOs[i] == 2) {
                            taskRec.m_target2Value++;
                        }
                    }
                    break;

                default:
                    break;
                }

                // The record is saved and sent only once both slots are done; partial progress
                // stays in memory until some later save.
                if (taskRec.m_target1Done && taskRec.m_target2Done) {
                    saveRecord();
                    ProNetWorkMsg.ReqTaskSave(taskRec);

                    //任务状态改变，如果大厅处于显示状态，那么就显示新标志  
                    if (PanelManager.instance.IsPanelShowing("LobbyPanel")) {
                        glButtonsEvents.sInstance.m_newSprite.enabled = true;
                    }
                }

                // 判断是否解锁  
                if (taskRec.isDone()) {
                    foreach (var unlockid in task.m_unlockIds) {
                        var unlockTask = getTaskByID(unlockid);
                        if (unlockTask != null) {
                            var unlockRecord = m_taskRecordDic[unlockTask.m_id];
                            unlockRecord.m_isLocked = false;
                            ProNetWorkMsg.ReqTaskSave(unlockRecord);
                            saveRecord();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// When the new record starts on a different day than the last stored one, clear also resets
    /// the collected money, so each day's results begin empty. The days come from
    /// uUtils.TickerToDate.
    /// </summary>
    public void finishSinglePlay(tDataLib.SinglePlayRecord.MusicRecord record) {
        if (m_singlePlayRecord.m_musicRecordList.Count > 0) {
            var last = m_singlePlayRecord.m_musicRecordList[m_singlePlayRecord.m_musicRecordList.Count - 1];
            var lastDate = uUtils.TickerToDate(last.m_startTime);
            var newDate = uUtils.TickerToDate(record.m_startTime);
            if (lastDate.Date.CompareTo(newDate.Date) != 0) {
                m_singlePlayRecord.clear();
            }
        }

        m_singlePlayRecord.m_musicRecordList.Add(record);
    }
    /// <summary>
    /// Adds the collected money and drops the music records. getPlayedMoney then returns 0, so
    /// single-play tasks leave today's list.
    /// </summary>
    public void getSinglePlayReward(int gainedMoney) {
        m_singlePlayRecord.m_gainedMoney += gainedMoney;
        m_singlePlayRecord.clearMusicRecord();
    }

    /// <summary>
    /// Returns true only for a known task that is done and not yet rewarded. It marks the reward
    /// taken, saves and sends the record. If the task has physical power above zero, that power is
    /// restored and a tip is shown.
    /// </summary>
    public bool getReward(int taskId) {
        if (m_taskRecordDic.ContainsKey(taskId)) {
            var record = m_taskRecordDic[taskId];
            if (!record.m_isReward && record.isDone()) {
                var task = getTaskByID(taskId);
                if (task != null) {
                    if (task.m_rewardPhysicalPower > 0) {
                        PhysicalPowerController.restorePhysicalPower(task.m_rewardPhysicalPower);

                        PanelManager.instance.ShowBottomTips(LanguageUtil.getText("power_add") + task.m_rewardPhysicalPower);
                    }
                }
                record.m_isReward = true;
                saveRecord();
                ProNetWorkMsg.ReqTaskSave(record);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counting targets show "(finished/count)", so finished 2 and count 5 gives "(2/5)". One-time
    /// targets show "(1/1)" when isDone, else "(0/1)", and kNone or an unlisted type gives an empty
    /// string.
    /// </summary>
    public static String getRewardProgressText(TargetType type, int finished, int count, bool isDone) {
        switch (type) {
        case TargetType.kNone:
            return string.Empty;
        case TargetType.kLogin: 
        case TargetType.kPlayWith3Player: 
        case TargetType.kPlayPratice:
            return "(" + finished + "/" + count + ")"; 
        case TargetType.kPushMap: 
            return "(" + (isDone ? 1 : 0) + "/1)";
        case TargetType.kInviteNewPlayer:
        case TargetType.kBuyEasyMusic:
        case TargetType.kBuyNormalMusic:
        case TargetType.kBuyHardMusic:
        case TargetType.kAddFriend:
        case TargetType.kAddPhoto:
        case TargetType.kSendGift:
            return "(" + finished + "/" + count + ")";
        case TargetType.kModifyNickname:
        case TargetType.kJoinBand:
        case TargetType.kAchieveWish:
        case TargetType.kOneStar:
        case TargetType.kTwoStar:
        case TargetType.kThreeStar:
        case TargetType.kAllCombo:
        case TargetType.kMaster:
            return "(" + (isDone ? 1 : 0) + "/1)";
        case TargetType.kGet1StarInDiff1:
        case TargetType.kGet1StarInDiff2:
        case TargetType.kGet1StarInDiff3:
        case TargetType.kGet1StarInDiff4:
        case TargetType.kGet1StarInDiff5:
        case TargetType.kGet1StarInDiff6:
        case TargetType.kGet1StarInDiff7:
            return "(" + finished + "/" + count + ")";
        default:
            break;
        }

        return string.Empty;
    }

}
