/*
 * Asks the host to end editing of the given data types and records whether the host accepted.
 */
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    internal class LocalEndEditingNotification : EndEditingNotification
    {
        /// <summary>
        /// Stays false until Response runs.
        /// </summary>
        private bool editEnded = false;

        internal LocalEndEditingNotification(DataType[] dataTypes)
            : base(dataTypes)
        {
        }

        public override void Response(bool accepted)
        {
            editEnded = accepted;
        }

        internal bool EditEnded
        {
            get { return editEnded; }
        }
    }
}
