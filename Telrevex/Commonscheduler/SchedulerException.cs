/*
 * Declares an exception type that adds nothing to System.Exception; each constructor passes its
 * arguments unchanged to the base.
 */
using System;

namespace Telrevex.Commonscheduler
{
    public class SchedulerException : System.Exception
    {
        public SchedulerException()
            : base()
        {
        }

        public SchedulerException(String str)
            : base(str)
        {
        }

        /// <summary>
        /// The wrapped exception becomes InnerException, keeping the underlying cause and its stack
        /// trace.
        /// </summary>
        public SchedulerException(String str, Exception exc)
            : base(str, exc)
        {
        }
    } // class SchedulerException
} // namespace Telrevex.Commonscheduler
