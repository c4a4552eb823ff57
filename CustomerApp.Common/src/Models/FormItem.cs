/*
 * Name and value entry of a form with creation and modification stamps. FormId is a plain integer,
 * and all members are virtual and settable.
 */
using Newtonsoft.Json;
using System;
namespace CustomerApp.Common.Models
{
	public class FormItem
	{
		public virtual int Id { get; set; }
		public virtual string Name { get; set; }
		public virtual string Value { get; set; }
		public virtual DateTime CreatedDateTime { get; set; }
		public virtual string CreatedBy  { get; set; }
		public virtual DateTime ModifiedDateTime { get; set; }
		public virtual string ModifiedBy  { get; set; }
		public virtual int FormId { get; set; }
		}
}
