/*
 * Requests one part of the offset calibration details for a microphone and keeps the quoted text
 * of the reply in Data.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class GetOffsetCalibrationDetailsCommand : HitCommand
    {
        #region Constructors

        public GetOffsetCalibrationDetailsCommand(HitBoxMicrophone microphone, CalibrationDetail detailPart)
        {
            mic = microphone;
            part = detailPart;
        }

        #endregion


        #region Public Methods

        public override string GetCommandString()
        {
            return $"EOFFSETDETAIL {(int)mic} {(int)part}";
        }

        public override void Interpret(string reply)
        {
            // The reply is cut at double quotes first, so the quoted text may contain spaces:
            // OFFSETDETAIL 1 0 "abc def" splits into the header, abc def, and an empty string
            // after the closing quote.
            var splitAtDetailString = reply.Split(new[] { '\"' });
            InsureParamCountLastEmpty(splitAtDetailString, 3);
            // The header before the opening quote ends with a space, so splitting it yields three
            // words plus a trailing empty entry, which is why four pieces are expected.
            var paramReply = splitAtDetailString[0].Split(new[] { ' ' });
            InsureParamCountLastEmpty(paramReply, 4);

            InsureKeyword(paramReply[0], "OFFSETDETAIL");
            InsureKeyword(paramReply[1], ((int)mic).ToString());
            InsureKeyword(paramReply[2], ((int)part).ToString());
            Data = splitAtDetailString[1];
        }

        #endregion

        #region Public Properties

        public string Data { get; set; }

        #endregion

        #region Fields

        private readonly HitBoxMicrophone mic;
        private readonly CalibrationDetail part;

        #endregion

    }
}
