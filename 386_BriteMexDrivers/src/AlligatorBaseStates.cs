namespace BriteMex.Drivers
{
    using System;

    /// <summary>
    /// Alligator base driver states
    /// </summary>
    internal static class AlligatorBaseStates
    {
        /// <summary>
        /// Whitespace state
        /// </summary>
        public static readonly IState WhiteSpace = new DataState("WhiteSpace");

        /// <summary>
        /// Data state
        /// </summary>
        public static readonly IState Data = new DataState("Data");

        /// <summary>
        /// End of packet state
        /// </summary>
        public static readonly IState EndOfPacket = new DataState("EndOfPacket");

        /// <summary>
        /// Begin string state
        /// </summary>
        public static readonly IState StringStart = new StringDataState("StringStart");

        /// <summary>
        /// String data state
        /// </summary>
        public static readonly IState StringData = new StringDataState("StringData");

        /// <summary>
        /// End string state
        /// </summary>
        public static readonly IState StringEnd = new DataState("StringEnd");

        /// <summary>
        /// Data byte escape state
        /// </summary>
        public static readonly IState Escape = new EscapeState("Escape");

        /// <summary>
        /// Base state info
        /// </summary>
        private abstract class BaseState : IState
        {
            /// <summary>
            /// State text
            /// </summary>
            private readonly string text;

            /// <summary>
            /// Determine next state
            /// </summary>
            /// <param name="rxChar">Character received</param>
            /// <returns>Driver state</returns>
            public abstract IState GetNextState(char rxChar);

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="text">Text</param>
            internal BaseState(string text)
            {
                // The text is used only by ToString, so it carries no meaning for the transitions.
                this.text = text;
            }

            /// <summary>
            /// Get string representation of state
            /// </summary>
            /// <returns>String</returns>
            public override string ToString()
            {
                return this.text;
            }
        }

        /// <summary>
        /// Data state
        /// </summary>
        private class DataState : BaseState
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="text">Text</param>
            internal DataState(string text) : base(text)
            {
            }

            /// <summary>
            /// Determine next state
            /// </summary>
            /// <param name="rxChar">Character received</param>
            /// <returns>Driver state</returns>
            public override IState GetNextState(char rxChar)
            {
                // The state returned depends only on the received character, not on the current
                // state. WhiteSpace, Data, EndOfPacket and StringEnd therefore behave the same.
                // For example, after "AB;", the semicolon gives EndOfPacket.
                switch (rxChar)
                {
                    // Only the space character counts as whitespace. A tab falls through to Data.
                    case ' ':
                        return AlligatorBaseStates.WhiteSpace;
                    case '"':
                        // The opening quote itself is reported as StringStart. The characters
                        // after it are classified by the string rules, because StringStart is a
                        // StringDataState.
                        return AlligatorBaseStates.StringStart;
                    case ';':
                        return AlligatorBaseStates.EndOfPacket;
                    // Both brackets and both line-break characters end a packet just as a
                    // semicolon does. So "\r\n" produces two EndOfPacket states in a row.
                    case '(':
                        return AlligatorBaseStates.EndOfPacket;
                    case ')':
                        return AlligatorBaseStates.EndOfPacket;
                    case '\r':
                        return AlligatorBaseStates.EndOfPacket;
                    case '\n':
                        return AlligatorBaseStates.EndOfPacket;
                    default:
                        return AlligatorBaseStates.Data;
                }
            }
        }

        /// <summary>
        /// String data state
        /// </summary>
        private class StringDataState : BaseState
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="text">Text</param>
            internal StringDataState(string text) : base(text)
            {
            }

            /// <summary>
            /// Determine next state
            /// </summary>
            /// <param name="rxChar">Character received</param>
            /// <returns>Driver state</returns>
            public override IState GetNextState(char rxChar)
            {
                // Inside quotes, spaces, semicolons, brackets and line breaks are ordinary string
                // data and never end the packet.
                switch (rxChar)
                {
                    // An unescaped quote closes the string. The next character is then classified
                    // by the data rules, because StringEnd is a DataState.
                    case '"':
                        return AlligatorBaseStates.StringEnd;
                    case '\\':
                        return AlligatorBaseStates.Escape;
                    default:
                        return AlligatorBaseStates.StringData;
                }
            }
        }

        /// <summary>
        /// Escape state
        /// </summary>
        private class EscapeState : BaseState
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="text">Text</param>
            internal EscapeState(string text) : base(text)
            {
            }

            /// <summary>
            /// Determine next state
            /// </summary>
            /// <param name="rxChar">Character received</param>
            /// <returns>Driver state</returns>
            public override IState GetNextState(char rxChar)
            {
                // Whatever character follows the backslash, even a quote or another backslash, is
                // taken as string content. So the escape covers exactly one character, and \" does
                // not end the string.
                return AlligatorBaseStates.StringData;
            }
        }
    }
}
