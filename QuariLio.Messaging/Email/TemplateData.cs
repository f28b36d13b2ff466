/*
 * A template identifier plus the values substituted into that template.
 */
using System.Collections.Generic;

namespace QuariLio.Messaging.Email
{
    public class TemplateData
    {
        public string TemplateId { get; set; }
        public IDictionary<string, object> DynamicTemplateData { get; set; }
    }
}
