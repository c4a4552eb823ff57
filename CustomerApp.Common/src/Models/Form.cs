/*
 * Mutable form record holding its items plus creation and modification stamps. Every member is
 * virtual, so a subclass or proxy can override any property.
 */
using System;
using System.Collections.Generic;
using CustomerApp.Common.Models.Enums;

namespace CustomerApp.Common.Models
{
    public class Form
	{
		public virtual int Id { get; set; }
		public virtual string ConnectionId  { get; set; }
        public virtual ConnectionType ConnectionType { get; set; }
        public virtual FormType FormType { get; set; }
		public virtual IList<FormItem> Items { get; set; }
		public virtual DateTime CreatedDateTime { get; set; }
		public virtual string CreatedBy  { get; set; }
		public virtual DateTime ModifiedDateTime { get; set; }
		public virtual string ModifiedBy  { get; set; }
	}
}
