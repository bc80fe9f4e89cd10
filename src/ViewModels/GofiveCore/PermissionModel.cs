/*
 * Permission record for one component of an application: its id and type, its names in two
 * languages, grant, add, update, view and delete flags, and a list of integer permission codes.
 */
using System;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.ViewModels.GofiveCore
{
    public class PermissionModel
    {

        
        public int ComponentId { get; set; }
        public int ComponentType { get; set; }
        public string? ComponentName { get; set; }
        public string? ComponentNameEN { get; set; }
        /// <summary>
        /// Each flag is nullable, so null stays distinct from false.
        /// </summary>
        public bool? IsGrant { get; set; }
        public bool? IsAdd { get; set; }
        public bool? IsUpdate { get; set; }
        public bool? IsView { get; set; }
        public bool? IsDelete { get; set; }
        public int ApplicationId { get; set; }

        public List<int>? Permissions { get; set; }
    }
}
