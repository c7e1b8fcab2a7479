/*
 * Lists the file extensions accepted for post-install action programs, each lowercase and with a
 * leading dot.
 */
using System.Collections.Generic;

namespace Jaltatec.Bootstrapper.Configuration
{
    public static class PostinstallActionHelper
    {
        public static readonly List<string> AllowedPostActions = new List<string> {".exe", ".msi", ".bat", ".cmd"};
    }
}
