/*
 * Sets the background colour of a form item from a colour name such as "Red" or "LightBlue".
 * Color.FromName accepts any string, so the IsKnownColor check is what rejects an unknown name
 * such as "Reddish" with a translated error before the item is changed.
 */
using System;
using System.Drawing;
using SwissAddonFramework.Language;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class ColorField : CommandBase, ICommand
    {
        const int expectedArgCount = 2;

        public ColorField(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                CheckFormIsValid();

                string itemId = GetItemId(Args[0]);
                CheckItemExists(itemId);

                Color color = Color.FromName(Args[1]);
                if (!color.IsKnownColor)
                {
                    throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid color"), Args[1]));
                }

                GetItem(itemId).BackgroundColor = color;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
