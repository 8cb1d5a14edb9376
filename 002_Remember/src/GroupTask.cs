/*
 * Groups a list of Tasks and exposes counts of all tasks and finished tasks, plus the first task
 * (null when the list is empty).
 */
using Remember.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Remember
{
    public class GroupTask
    {
        public int Count
        {
            get
            {
                // -1 marks a group where any task links to a NextTask.
                return  Tasks.Any(t => t.NextTask != null) ? -1 :Tasks.Count;
            }
        }
        public int FinishedCount
        {
            get
            {
                return Tasks.Count(t => t.IsFinished);
            }
        }
        public List<Tasks> Tasks { get; set; }
        public Tasks Task { get { return Tasks.FirstOrDefault(); } }
    }
}
