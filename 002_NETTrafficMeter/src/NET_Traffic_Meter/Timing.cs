/*
 * Tracks wall-clock time elapsed since construction or resetTimer as day, hour, minute, second and
 * millisecond fields, and reports when a fixed millisecond interval has passed. Update must be
 * called repeatedly: each call adds the time since the previous call to the fields and to a
 * millisecond counter that timeToUpdate drains.
 */
using System;

namespace NET_Traffic_Meter
{
    public class Timing
    {
        /// <summary>
        /// counter holds elapsed milliseconds not yet consumed by timeToUpdate.
        /// </summary>
        long counter = 0L, day = 0L, hour = 0L, minute = 0L, second = 0L, millis = 0L;
        long ticks = System.DateTime.Now.Ticks, dividor = TimeSpan.TicksPerMillisecond;
        long updateMillis;

        public Timing(long updateTime)
        {
            ticks = DateTime.Now.Ticks;
            updateMillis = updateTime;
        }

        public long getDay()
        {
            return day;
        }

        public long getHour()
        {
            return hour;
        }

        public long getMinute()
        {
            return minute;
        }

        public long getSecond()
        {
            return second;
        }

        public long getMillis()
        {
            return millis;
        }

        public void Update()
        {
            DateTime diffDateTime;
            DateTime currentDateTime = DateTime.Now;
            long diffTicks = currentDateTime.Ticks - ticks;
            if (diffTicks >= 0)
            {
                counter += diffTicks / dividor;
                diffDateTime = new DateTime(diffTicks);
            }
            else
            {
                // The clock moved backwards, so restart the reference point and add no time.
                ticks = DateTime.Now.Ticks;
                diffDateTime = new DateTime(0);
            }

            // A DateTime built from a tick count starts at day 1, so Day - 1 gives whole days;
            // 15,000,000 ticks gives Second 1 and Millisecond 500.
            day += diffDateTime.Day - 1;
            hour += diffDateTime.Hour;
            minute += diffDateTime.Minute;
            second += diffDateTime.Second;
            millis += diffDateTime.Millisecond;
            ticks = DateTime.Now.Ticks;

            // Each unit carries at most once per call.
            if (millis >= 1000L)
            {
                second++;
                millis -= 1000L;
            }

            if (second >= 60L)
            {
                minute++;
                second -= 60L;
            }
            
            if (minute >= 60L)
            {
                hour++;
                minute -= 60L;
            }
            
            if (hour >= 24L)
            {
                day++;
                hour -= 24L;
            }
        }

        public bool timeToUpdate()
        {
            // With updateMillis 1000 and counter 2500, whole intervals are removed, leaving 500,
            // and true is returned.
            if (counter > updateMillis)
            {
                while (counter >= updateMillis)
                {
                    counter -= updateMillis;
                }
                return true;
            }
            else
                return false;
        }

        public void resetTimer()
        {
            day = 0L;
            hour = 0L;
            minute = 0L;
            second = 0L;
            millis = 0L;
            counter = 0L;
            ticks = System.DateTime.Now.Ticks;
        }
    }
}
