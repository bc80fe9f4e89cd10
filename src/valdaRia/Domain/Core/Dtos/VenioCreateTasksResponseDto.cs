/*
 * Task record from Venio: owner and creator user ids, an active flag, a checklist, numeric task,
 * status and customer ids, an assign type, a subject and a note.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http.Json;

namespace valdaRia.Domain.Core.Dtos
{
    public class VenioCreateTasksResponseDto
    {
        public string OwnerUserId { get; set; }
        /// <summary>
        /// Dates are kept as raw strings, so callers parse them if they need a date.
        /// </summary>
        public string DateCreated { get; set; }
        public string CreatedByUserId { get; set; }
        public bool IsActive { get; set; }
        public List<string> CheckList { get; set; }
        public int TaskId { get; set; }
        public int StatusId { get; set; }
        public string Subject { get; set; }
        public string DateDue { get; set; }
        public int CustomerId { get; set; }
        public int AssignType { get; set; }
        public string Note { get; set; }
    }
}
