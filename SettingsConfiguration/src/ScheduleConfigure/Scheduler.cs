/*
 * Loads schedules from the settings database and gives each one a one-second timer. When a tick
 * falls in the second after a schedule's NextStart, the scheduler calls the actions subscribed to
 * that schedule and moves NextStart on by the interval. Two dictionaries map timers and schedules
 * both ways, and a third holds each schedule's action chain; Reset, AddNewSchedule and
 * RegisterSchedule keep these and the schedule list in step. Timers are created stopped, so
 * StartAllTimers must follow construction or Reset. Members that change state or submit lock on
 * the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using SettingsConfiguration.DataModel;

namespace SettingsConfiguration.ScheduleConfigure
{
    public class Scheduler : IDisposable
    {
        /// <summary>
        /// Each Scheduler has its own data context, disposed with it.
        /// </summary>
        private readonly SettingsDB _dataContext = new SettingsDB(StringsStorage.SettingsDBConnectionString);
        /// <summary>
        /// Width of the window after NextStart in which a tick runs a schedule; it matches the
        /// timer period set in RegisterSchedule.
        /// </summary>
        private static readonly TimeSpan _defTimersTimeSpan = new TimeSpan(0, 0, 1);
        private static int _millisecondsInSecond = 1000;
        /// <summary>
        /// Fixed base date, so an interval can be stored as the gap between TimeSpan1 and
        /// TimeSpan2.
        /// </summary>
        private static readonly DateTime _minDateTime = new DateTime(2000, 1, 1);
        /// <summary>
        /// Set once, when the type is first used.
        /// </summary>
        public static DateTime ProgramStart { get; private set; }

        private Dictionary<Schedule, Timer> _scheduleToTimerMapping = new Dictionary<Schedule, Timer>();
        private List<Schedule> _schedules = new List<Schedule>();
        private Dictionary<Schedule, Action<Schedule>> _schedulesActions = new Dictionary<Schedule, Action<Schedule>>();
        private Dictionary<Timer, Schedule> _timerToScheduleMapping = new Dictionary<Timer, Schedule>();

        static Scheduler()
        {
            ProgramStart = DateTime.Now;
        }

        public Scheduler()
        {
            Reset();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Reset()
        {
            // Old timers are stopped and disposed before the mappings that hold them are replaced.
            DisposeTimers();

            // Schedules are reloaded from the database, so the list matches the stored rows; the
            // new timers start stopped.
            _schedules = _dataContext.Schedule.ToList();
            _timerToScheduleMapping = new Dictionary<Timer, Schedule>();
            _scheduleToTimerMapping = new Dictionary<Schedule, Timer>();
            _schedulesActions = new Dictionary<Schedule, Action<Schedule>>();

            foreach (var schedule in _schedules)
            {
                RegisterSchedule(schedule);
            }
        }

        private void DisposeTimers()
        {
            foreach (var timer in _timerToScheduleMapping)
            {
                timer.Key.Stop();
                timer.Key.Dispose();
            }
        }

        public IEnumerable<Schedule> GetAllSchedules()
        {
            return _schedules;
        }

        public void DeleteScheduleByID(int ID)
        {
            var schedule = _schedules.FirstOrDefault(u => u.ID == ID);
            if (schedule != null)
            {
                DeleteSchedule(schedule);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void DeleteSchedule(Schedule schedule)
        {
            // Its preset links go with it, and its timer stops.
            _dataContext.SchedulePresets.DeleteAllOnSubmit(schedule.SchedulePresets);
            _dataContext.Schedule.DeleteOnSubmit(schedule);
            _dataContext.SubmitChanges();
            _schedules.Remove(schedule);
            // The timer is only stopped; it stays in both mappings until the next Reset.
            _scheduleToTimerMapping[schedule].Stop();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public Schedule EditSchedule(Schedule schedule, DateTime nextStart, TimeSpan interval, string name, List<Presets> presets)
        {
            schedule.NextStart = nextStart;
            // The interval is kept as two dates a fixed base apart: an interval of 90 minutes puts
            // TimeSpan2 90 minutes after TimeSpan1.
            schedule.TimeSpan1 = _minDateTime;
            schedule.TimeSpan2 = _minDateTime + interval;
            schedule.Name = name;

            // The query is lazy and runs in AddRange, after the old links are queued for deletion;
            // presets must be non-null here.
            var pr = presets.Select(u => new SchedulePresets { PresetID = u.ID, Schedule = schedule });
            // The presets replace the existing links, which are deleted.
            _dataContext.SchedulePresets.DeleteAllOnSubmit(schedule.SchedulePresets);
            schedule.SchedulePresets.AddRange(pr);

            // The timer and action chain are left as they are, so a new NextStart takes effect on
            // the next tick.
            _dataContext.SubmitChanges();
            return schedule;
        }

        public void StartAllTimers()
        {
            foreach (var schedule in _schedules)
            {
                // Every schedule in the list has a timer, because Reset and AddNewSchedule both
                // register it.
                _scheduleToTimerMapping[schedule].Start();
            }
        }

        public void StopAllTimers()
        {
            foreach (var schedule in _schedules)
            {
                _scheduleToTimerMapping[schedule].Stop();
            }
        }

        public IEnumerable<Schedule> GetScheduleWaitingList()
        {
            // Lists schedules whose NextStart has passed. This includes any whose one-second
            // window went by without a tick, for example while timers were stopped; timer_Elapsed
            // will not run those until NextStart changes.
            var list = new List<Schedule>();
            foreach (var sch in _schedules)
            {
                if (sch.NextStart < DateTime.Now)
                {
                    list.Add(sch);
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RunSchedule(Schedule schedule)
        {
            // Subscribers run first, on the calling thread. If one throws, NextStart and the
            // database stay unchanged.
            _schedulesActions[schedule](schedule);
            // The next run is timed from now, not from the old NextStart, so a late run shifts all
            // later ones.
            schedule.NextStart = DateTime.Now + schedule.Interval;
            _dataContext.SubmitChanges();
        }

        public void SubscribeForSchedule(Schedule schedule, Action<Schedule> action)
        {
            // The schedule must already be registered or the indexer throws; the no-op action
            // stored by RegisterSchedule starts each chain.
            _schedulesActions[schedule] += action;
        }

        public void UnSubscribeForSchedule(Schedule schedule, Action<Schedule> action)
        {
            _schedulesActions[schedule] -= action;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public Schedule AddNewSchedule(DateTime nextStart, TimeSpan interval, string name, List<Presets> presets)
        {
            var schedule = new Schedule();
            schedule.NextStart = nextStart;
            schedule.TimeSpan1 = _minDateTime;
            schedule.TimeSpan2 = _minDateTime + interval;
            schedule.Name = name;

            // A null preset list is allowed here and leaves the schedule with no links.
            if (presets != null)
            {
                var pr = presets.Select(u => new SchedulePresets { PresetID = u.ID, Schedule = schedule });
                schedule.SchedulePresets.AddRange(pr);
            }

            _dataContext.Schedule.InsertOnSubmit(schedule);
            _dataContext.SubmitChanges();
            // The schedule joins the list only after the submit succeeds, and is then registered
            // with a stopped timer.
            _schedules.Add(schedule);

            RegisterSchedule(schedule);

            return schedule;
        }

        // Ticks and the members that change the lists or submit take this instance's lock in turn,
        // so a tick never meets a half-done change or a second submit on the data context.
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var timer = sender as Timer;
            Schedule schedule;
            // A tick already on its way when Reset dropped its timer finds no schedule.
            if (!_timerToScheduleMapping.TryGetValue(timer, out schedule))
                return;
            // Example: with NextStart at 12:00:00, a tick at 12:00:00.4 runs the schedule; a tick
            // at 12:00:01.2 is outside the window and does nothing.
            if (DateTime.Now > schedule.NextStart && DateTime.Now <= schedule.NextStart + _defTimersTimeSpan)
            {
                RunSchedule(schedule);
            }
        }

        #region IDisposable

        ~Scheduler()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dataContext.Dispose();
                DisposeTimers();
            }
            else
            {
                if (_dataContext != null)
                {
                    _dataContext.Dispose();
                }

                if (_timerToScheduleMapping != null)
                {
                    DisposeTimers();
                }
            }
            GC.SuppressFinalize(this);
        }

        #endregion

        private void RegisterSchedule(Schedule item)
        {
            // Each timer ticks every second and reports to timer_Elapsed, which finds its schedule
            // through the timer mapping; it is not started here.
            var tmr = new Timer();
            tmr.Interval = _millisecondsInSecond;
            tmr.Elapsed += new ElapsedEventHandler(timer_Elapsed);

            _timerToScheduleMapping.Add(tmr, item);
            _scheduleToTimerMapping.Add(item, tmr);

            // The no-op action gives SubscribeForSchedule and RunSchedule a key to find; Add
            // throws if the schedule is already registered.
            _schedulesActions.Add(item, new Action<Schedule>(a => { }));
        }
    }
}
