// Stand-in for the game's native backend (DLLInterface): the campaign level or challenge a mod runs, read from its level.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using FlatBuffers;
using GalroLio;
using GalroLio.Backend;
using engineflats;

namespace BackendStandIn
{
    /// <summary>
    /// A level's file, Mods/&lt;mod&gt;/level.json, as far as the server needs it. A level with Metrics is a challenge, one
    /// with a milestones file beside it (milestones.json, in MilestoneDataLoader's format) a campaign level; freeplay is
    /// neither. StartingCapital, if given, is the company's first balance in place of the game data's; UISections, if
    /// given, are the sections of the interface open (UIGatingManager.State's names) in place of all.
    /// </summary>
    public class Level
    {
        public const string MilestonesFile = "milestones.json";

        public string ScriptName { get; set; }
        public LevelType Type { get; set; }
        public string MilestonesPath { get; set; }
        public Goal[] Goals { get; set; } = new Goal[0];
        public int PrimaryGoalIndex { get; set; }
        public LevelMetrics Metrics { get; set; }
        public long? StartingCapital { get; set; }
        public string[] UISections { get; set; }
        public Goal[] Milestones { get; set; } = new Goal[0];

        /// <summary>
        /// How many messages each milestone has.
        /// </summary>
        public int[] MilestoneMessages { get; set; } = new int[0];

        public class Goal
        {
            public float Target { get; set; }
            public string Unit { get; set; }
        }

        public class LevelMetrics
        {
            public float[] Tiers { get; set; }
            public string Unit { get; set; }

            /// <summary>
            /// 1: a lower value is better.
            /// </summary>
            public int Direction { get; set; }
        }

        class Milestone
        {
            public Goal Goal { get; set; }
            public string[] MessageTexts { get; set; } = new string[0];
        }

        class MilestonesData
        {
            public Milestone[] Data { get; set; }
        }

        /// <summary>
        /// The mod's level, or null when the mod is no campaign level or challenge.
        /// </summary>
        public static Level Read(string modsFolder, string mod)
        {
            string folder = Path.Combine(modsFolder, mod);
            string file = Path.Combine(folder, "level.json");
            if (!File.Exists(file))
            {
                return null;
            }
            var level = JsonSerializer.Deserialize<Level>(File.ReadAllText(file));
            level.ScriptName = mod;
            level.MilestonesPath = Path.GetFullPath(Path.Combine(folder, MilestonesFile));
            if (level.Metrics != null)
            {
                level.Type = LevelType.Challenge;
            }
            else if (File.Exists(level.MilestonesPath))
            {
                level.Type = LevelType.Campaign;
                Milestone[] milestones = JsonSerializer.Deserialize<MilestonesData>(File.ReadAllText(level.MilestonesPath)).Data;
                level.Milestones = milestones.Select(milestone => milestone.Goal).ToArray();
                level.MilestoneMessages = milestones.Select(milestone => milestone.MessageTexts.Length).ToArray();
            }
            return level.Type == LevelType.None || level.Goals.Length == 0 ? null : level;
        }
    }

    /// <summary>
    /// The level's part of the world: object 1 has the level's identifier and progress, and a campaign level's
    /// milestones file or a challenge's goals; each company its milestones. A goal counts what the world keeps, by its
    /// unit: credits the company's balance, buildings the objects it has built, employees its employees, products the
    /// products it has sold, days the days the level has run; the world keeps no other, so any other goal stays at 0.
    /// The level ends when its primary goal is reached.
    /// </summary>
    public partial class World
    {
        const string Credits = "LVL_Unit_Credits";
        const string Buildings = "LVL_Unit_Buildings";
        const string Employees = "LVL_Unit_Employees";
        const string Products = "LVL_Unit_Products";
        const string Days = "LVL_Unit_Days";

        Level _level;

        /// <summary>
        /// The level's states on object 1 at the start: its identifier, progress 0, its milestones file or goals, and the
        /// sections of the interface it opens.
        /// </summary>
        void SetLevelStates()
        {
            if (_level == null)
            {
                return;
            }
            var builder = new FlatBufferBuilder(64);
            StringOffset identifier = builder.CreateString(_level.ScriptName);
            SetState(GlobalObject, StateType.LevelIdentifierStateType, Frames.Finished(builder, LevelIdentifier.CreateLevelIdentifier(builder, identifier, _level.Type).Value));
            if (_level.Type == LevelType.Campaign)
            {
                builder.Clear();
                StringOffset file = builder.CreateString(_level.MilestonesPath);
                SetState(GlobalObject, StateType.MilestoneJsonStateType, Frames.Finished(builder, MilestoneJsonState.CreateMilestoneJsonState(builder, file).Value));
            }
            else
            {
                SetState(GlobalObject, StateType.GoalsStateType, GoalsOf(0));
            }
            SetState(GlobalObject, StateType.ProgressStateType, Progress(0f, ChallengeState.Pending));
            if (_level.UISections != null)
            {
                builder.Clear();
                byte sections = (byte)_level.UISections.Sum(section => (int)Enum.Parse<UIGatingManager.State>(section));
                SetState(GlobalObject, StateType.UIGatingStateType, Frames.Finished(builder, ByteMessage.CreateByteMessage(builder, sections).Value));
            }
        }

        /// <summary>
        /// A company new in the level: its first balance, if the level gives one, and its milestones.
        /// </summary>
        void StartLevel(uint company)
        {
            if (_level == null)
            {
                return;
            }
            if (_level.StartingCapital.HasValue)
            {
                SetState(company, StateType.Account, Account(_level.StartingCapital.Value, false));
            }
            UpdateLevel(company);
        }

        /// <summary>
        /// A build costs its buildable's price from the builder's company's account; a balance below zero puts the
        /// company out of business. The level then sees the new building and balance.
        /// </summary>
        public void Charge(uint builder, ushort buildableID)
        {
            lock (this)
            {
                Pay(CompanyOf(builder), Data.Price(buildableID), FacilityPurchases);
            }
        }

        /// <summary>
        /// The amount goes from the company's account (a sale's, negative, comes in), a payment of the kind that day; a
        /// balance below zero puts it out of business.
        /// </summary>
        void Pay(uint company, long amount, string kind)
        {
            byte[] state;
            if (!_entities.TryGetValue(company, out var states) || !states.TryGetValue((ushort)StateType.Account, out state))
            {
                return;
            }
            AccountState account = AccountState.GetRootAsAccountState(new ByteBuffer(state));
            long balance = account.Balance - amount;
            SetState(company, StateType.Account, Account(balance, account.OutOfBusiness || balance < 0));
            Publish(company, StateType.Account);
            DayFigures today = Today(company);
            today.Payments[kind] = today.Paid(kind) - amount;
            SetNetWorth(company);
            Publish(company, StateType.NetWorthStateType);
            UpdateLevel(company);
        }

        /// <summary>
        /// The company's milestones (campaign) or the goals (challenge) as they now stand; while the level runs, its
        /// progress too, and the end when the primary goal is reached.
        /// </summary>
        void UpdateLevel(uint company)
        {
            if (_level == null)
            {
                return;
            }
            if (_level.Type == LevelType.Campaign)
            {
                // The milestone that becomes active brings all its messages; past the last, the last one's progress stays.
                int next = Reached(company, _level.Milestones);
                ByteBuffer before = State(company, StateType.MilestoneStateType);
                bool activated = next < _level.Milestones.Length && (before == null || MilestoneState.GetRootAsMilestoneState(before).CurrentMilestoneIndex != next);
                byte[] messages = Enumerable.Range(0, activated ? _level.MilestoneMessages[next] : 0).Select(index => (byte)index).ToArray();
                float progress = _level.Milestones.Length == 0 ? 0f : Count(company, _level.Milestones[Math.Min(next, _level.Milestones.Length - 1)].Unit);
                var builder = new FlatBufferBuilder(32);
                VectorOffset indices = MilestoneState.CreateActiveMessageIndicesVector(builder, messages);
                SetState(company, StateType.MilestoneStateType, Frames.Finished(builder, MilestoneState.CreateMilestoneState(builder, (byte)next, indices, progress).Value));
                Publish(company, StateType.MilestoneStateType);
            }
            else
            {
                SetState(GlobalObject, StateType.GoalsStateType, GoalsOf(company));
                Publish(GlobalObject, StateType.GoalsStateType);
            }

            var current = ProgressState.GetRootAsProgressState(new ByteBuffer(_entities[GlobalObject][(ushort)StateType.ProgressStateType]));
            if (current.CurrentState != ChallengeState.Pending)
            {
                return;
            }
            Level.Goal primary = _level.Goals[_level.PrimaryGoalIndex];
            bool success = Count(company, primary.Unit) >= primary.Target;
            // A campaign level's progress is its goals reached in order, a challenge's its metric; a metric where lower
            // is better goes to the client as its gap to the first tier, as the client reads it.
            float reached = _level.Type == LevelType.Campaign ? Reached(company, _level.Goals) : Count(company, _level.Metrics.Unit);
            float sent = LowerIsBetter ? _level.Metrics.Tiers[0] - reached : reached;
            SetState(GlobalObject, StateType.ProgressStateType, Progress(sent, success ? ChallengeState.Success : ChallengeState.Pending));
            Publish(GlobalObject, StateType.ProgressStateType);
            if (success)
            {
                EndLevel(company, reached, sent);
            }
        }

        /// <summary>
        /// The news room's event: a campaign level may be played on, a challenge is over and the company's player gets
        /// its metric as a score in the challenge's highscore table. The progress, as the client got it, goes into the
        /// active profile, where the map reads it, unless an earlier end's was higher.
        /// </summary>
        void EndLevel(uint company, float score, float progress)
        {
            NoddyEventFlags flags = NoddyEventFlags.Success | NoddyEventFlags.BackToMapButton |
                (_level.Type == LevelType.Campaign ? NoddyEventFlags.ContinueButton : NoddyEventFlags.MainMenuButton);
            byte[] content = new byte[3];
            BitConverter.TryWriteBytes(new Span<byte>(content, 0, 2), (ushort)EventType.NoddyDialogue);
            content[2] = (byte)flags;
            Publish(Frames.Frame(MessageType.EventMessage, content));
            if (_level.Type == LevelType.Challenge)
            {
                Highscores.Add(_level.ScriptName, _players.First(player => CompanyOf(player.Value) == company).Key, (int)score, LowerIsBetter);
            }
            float earlier;
            if (!float.TryParse(Profiles.GetValue(_level.ScriptName + "_progress", null), NumberStyles.Float, CultureInfo.InvariantCulture, out earlier)
                || progress > earlier)
            {
                Profiles.SetValue(_level.ScriptName + "_progress", progress.ToString(CultureInfo.InvariantCulture));
                Profiles.SaveActive();
            }
        }

        bool LowerIsBetter
        {
            get { return _level.Metrics != null && _level.Metrics.Direction == 1; }
        }

        /// <summary>
        /// How many of the goals, in order, the company has reached.
        /// </summary>
        int Reached(uint company, Level.Goal[] goals)
        {
            int reached = 0;
            while (reached < goals.Length && Count(company, goals[reached].Unit) >= goals[reached].Target)
            {
                reached++;
            }
            return reached;
        }

        float Count(uint company, string unit)
        {
            switch (unit)
            {
                case Credits:
                    return AccountState.GetRootAsAccountState(new ByteBuffer(_entities[company][(ushort)StateType.Account])).Balance;
                case Buildings:
                    return Owned(company, StateType.TileTransform);
                case Employees:
                    return Owned(company, StateType.Employee);
                case Products:
                    return _days.TryGetValue(company, out var days) ? days.Values.Sum(day => day.Sold) : 0;
                case Days:
                    return Day;
                default:
                    return 0f;
            }
        }

        /// <summary>
        /// The company's entities that have the state.
        /// </summary>
        int Owned(uint company, StateType type)
        {
            return _entities.Keys.Count(entity => _entities[entity].ContainsKey((ushort)type) && CompanyOf(entity) == company);
        }

        byte[] GoalsOf(uint company)
        {
            var builder = new FlatBufferBuilder(64);
            GoalsState.StartGoalsVector(builder, _level.Goals.Length);
            for (int i = _level.Goals.Length - 1; i >= 0; i--)
            {
                GoalProgress.CreateGoalProgress(builder, company == 0 ? 0f : Count(company, _level.Goals[i].Unit), _level.Goals[i].Target);
            }
            return Frames.Finished(builder, GoalsState.CreateGoalsState(builder, builder.EndVector()).Value);
        }

        byte[] Progress(float progress, ChallengeState state)
        {
            var builder = new FlatBufferBuilder(32);
            VectorOffset tiers = _level.Metrics == null ? default(VectorOffset) : ProgressState.CreateTiersVector(builder, _level.Metrics.Tiers);
            return Frames.Finished(builder, ProgressState.CreateProgressState(builder, tiers, progress, state).Value);
        }

        static byte[] Account(long balance, bool outOfBusiness)
        {
            var builder = new FlatBufferBuilder(32);
            return Frames.Finished(builder, AccountState.CreateAccountState(builder, balance, outOfBusiness).Value);
        }
    }
}
