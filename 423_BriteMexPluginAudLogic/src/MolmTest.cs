/*
 * Holds a nickname, which also becomes the initial button text, together with an image path that
 * starts empty.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    public class MolmTest
    {
        public string ButtonText;
        public string ImagePath;
        public string NickName;
        public MolmTest(string nickName)
        {
            ButtonText = nickName;
            ImagePath = string.Empty;
            NickName = nickName;
        }
    }
}
