/*
 * Exception TaskMapper.Delete throws while entries still reference the task.
 */
using System;

namespace LORVORIX.MPE.DataMapper {
	public class TaskInUseException: Exception {
        public TaskInUseException(): base("This task is already used in some entries. Please delete them before.") {}
	}
}
