/*
 * Base for option groups shown as expandable nodes; it adds only TitleString, which by default is
 * the runtime type name and drives the converter's description lookup.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Immittance2.Configuration
{
  public abstract class Imm2ExpandableOption<PID> : Imm2BaseOptions<PID> where PID : struct
  {
    protected Imm2ExpandableOption(IConfigurationBase configuration = null,
      Action<Dictionary<object, object>> parentNotificationHandler = null,
      PID defaultNotification = default(PID)) : base(configuration, parentNotificationHandler, defaultNotification)
    {
    }

    [Browsable(false)]
    public virtual string TitleString
    {
      get
      {
        return GetType().Name;
      }
    }
  }
}
