/*
 * Turns a test response into short cell text: CNT or DNT for the two untested responses, and empty
 * for any other response.
 */
using System;
using IxbeVel.Audiometry.SpeechModel.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel
{
    public static class ResponseExtensions
    {
        public static string GetResponseValue(this Response response)
        {
            if (response == Response.CouldNotTest)
            {
                return "CNT";
            }
            if (response == Response.DidNotTest)
            {
                return "DNT";
            }
            return String.Empty;
        }
    }
}
