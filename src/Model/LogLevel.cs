/*
 * Log severity levels; MELogger writes the member names, not the Display names.
 */
using System.ComponentModel.DataAnnotations;

namespace MECenterLib.Model
{
    public enum LogLevel
    {
        [Display(Name = "ERROR")]
        Error,
        [Display(Name = "WARN")]
        Warn,
        [Display(Name = "INFO")]
        Info,
    }
}
