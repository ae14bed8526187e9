/*
 * Shows a 24×24 flag picture next to an item on forms whose extended type is "134". RegisterFlags
 * hooks the framework's form-loaded and menu events once, guarded by a static flag. On form load
 * the flag is drawn at once, and when the event arguments are an item event, a form-data handler
 * also redraws it on each Load or Visible data event. The country code comes from the form's OCRD
 * system data source and is mapped to a lower-case PNG under the image folder; when no file
 * matches, the picture is hidden. The three listed menu actions hide the picture on the active
 * form of that type.
 */
using System;
using System.IO;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;

namespace JalteTix.Logic
{
    class BPCountryFlags
    {
        /// <summary>
        /// UID of the picture item that gets added to the form. SetImage looks for it so that a
        /// second picture is never added.
        /// </summary>
        const string PB_UID = "PB_FLAG";
        /// <summary>
        /// UID of the existing item that the picture is positioned against.
        /// </summary>
        const string RefItemUID = "40";

        /// <summary>
        /// Set once RegisterFlags has subscribed, so repeated calls don't attach the handlers
        /// twice.
        /// </summary>
        private static bool initialized;

        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private BPCountryFlags()
        {

        }


        public static void RegisterFlags()
        {
            if (!initialized)
            {
                SwissAddonFramework.Global.FormLoadedEvent += new SwissAddonFramework.Global.FormLoadedEventHandler(Global_FormLoadedEvent);
                SwissAddonFramework.Global.MenuEvent += new SwissAddonFramework.Global.MenuEventHandler(Global_MenuEvent);
                initialized = true;
            }
        }

        


        /// <summary>
        /// Runs for every loaded form but acts only when the extended form type is "134".
        /// </summary>
        private static void Global_FormLoadedEvent(string formUID, string formTypeEX, object pVal, ref bool bubbleEvent)
        {
            if (formTypeEX == "134")
            {
                try
                {
                    //get the event arguments as an item event
                    FormDataEventHandler handler = null;
                    Form form = null;
                    // If the form can't be resolved from its UID, the event is dropped without
                    // logging.
                    try
                    {
                        form = Form.GetFormFromUID(formUID);
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    if (pVal is SAPbouiCOM.ItemEvent)
                    {

                        // The lambda captures form and redraws on Load and Visible events with the
                        // form frozen. The finally block unfreezes the form even when AddFlag
                        // throws, and errors are logged instead of being passed back to the
                        // framework.
                        form.AddHandler_FormData(Form.FormDataType.All, null, handler = (e) => {

                            if (e.FormDataEventType == Form.FormDataType.Load || e.FormDataEventType == Form.FormDataType.Visible)
                            {

                                try
                                {
                                    form.Freeze(true);
                                    AddFlag(form);
                                }
                                catch (Exception ex)
                                {
                                    ModuleUtils.Log(ex);
                                }
                                finally
                                {
                                    form.Freeze(false);
                                }
                            }

                        });
                    }

                    // Also drawn once right away, whether or not a data handler was attached.
                    AddFlag(form);
                }
                catch (Exception ex)
                {
                    ModuleUtils.Log(ex);
                }
                finally
                {
                    bubbleEvent = bubbleEvent;
                }
            }



        }
        /// <summary>
        /// Acts only after the menu action has run and only for the three listed UIDs. It hides the
        /// picture until the next Load or Visible data event, where AddFlag sets its visibility
        /// again.
        /// </summary>
        private static void Global_MenuEvent(ref SAPbouiCOM.MenuEvent pVal, ref bool bubbleEvent)
        {
            if (!pVal.BeforeAction)
            {
                if (pVal.MenuUID == "1281" || pVal.MenuUID == "1282" || pVal.MenuUID == "1283") // find mode, create mode, some default menu enter
                {
                    Form frm = null;
                    try
                    {
                        // The target form is the tracker's current active form, not one taken from
                        // the event, so it is checked for null and for type "134" before use.
                        frm = Logic.EasyFunction.FormTracker.GetInstance().CurrentActiveForm;
                        if (frm != null && frm.Type == "134")
                        {
                            if (frm.ContainsItem(PB_UID))
                                Item.GetFromUID(frm, PB_UID).Visible = false;
                        }

                    }
                    catch (Exception ex)
                    {
                        ModuleUtils.Log(ex);
                    }
                    finally
                    {
                        if (frm != null)
                            frm.Freeze(false);

                        bubbleEvent = bubbleEvent;
                    }

                    return;
                }

            }

            bubbleEvent = bubbleEvent;
        }

        /// <summary>
        /// Uses row 0 of the Country column, trimmed. Example: "DE " becomes "DE", which
        /// GetImagePath turns into IMGPATH\Flags\24\de.png.
        /// </summary>
        private static void AddFlag(Form form)
        {

            string countryCode = form.SystemDataSources["OCRD"].GetValue("Country", 0).Trim();
            string flagPath = GetImagePath(countryCode);
            SetImage(form, flagPath);

        }

        /// <summary>
        /// The picture is created only the first time for a given form; later calls reuse the
        /// existing item and change only its image and visibility.
        /// </summary>
        private static void SetImage(Form form, string imagePath)
        {
            PictureBox img = null;

            if (!form.ContainsItem(PB_UID))
            {
                Item refitem = Item.GetFromUID(form, RefItemUID);

                img = PictureBox.CreateNew(PB_UID);
                // In right-to-left languages the picture sits 34 pixels left of the reference
                // item; otherwise it sits 10 pixels past the item's right edge, and in both cases
                // 4 pixels above its top. Example: a reference item at Left 100, Width 80, Top 50
                // puts the picture at (66, 46) or (190, 46).
                if (ModuleUtils.RTLLanguage)
                {
                    img.SetPosition(refitem.Left - 34, refitem.Top - 4);
                }
                else
                {
                    img.SetPosition(refitem.Left + refitem.Width + 10, refitem.Top - 4);
                }

                img.SetSize(24, 24);

                form.AddItem(img);
                form.Update();

            }
            else
            {
                img = PictureBox.GetFromUID(form, PB_UID);

            }
            img.Value = imagePath;
            // An empty path, meaning no matching file, hides the picture instead of showing an
            // empty box.
            img.Visible = !string.IsNullOrEmpty(imagePath);
        }

        /// <summary>
        /// The code is lower-cased before lookup. An empty code looks for ".png" and so returns
        /// empty unless a file with that exact name exists.
        /// </summary>
        private static string GetImagePath(string countryCode)
        {
            var searchDir = Path.Combine(Constants.IMGPATH, @"Flags\24");
            var flagPath = Path.Combine(searchDir, string.Format("{0}.png", countryCode.ToLower()));

            if (!File.Exists(flagPath))
            {
                return string.Empty;
            }
            return flagPath;

        }

    }
}
