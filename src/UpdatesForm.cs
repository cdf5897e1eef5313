/*
 * Shows a small window with the running version and checks an update feed in the background. The
 * constructor wires the nested checker's Error and Finished callbacks and then starts it. The
 * checker reads the feed on its own thread, stores a download link and a version title, and raises
 * Error on failure or Finished otherwise. These callbacks run on the worker thread, so the label
 * and button change only through methods that marshal to the UI thread. When the reported version
 * differs from the running one, a Download button opens the link if it is an http, https or ftp
 * address.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Diagnostics;

using DaqCentral.Utilities;

namespace DaqCentral
{
    internal class UpdatesForm: Form
    {
        //-----------------------------------------------------------------------------
        // Delegates and Type Definitions



        //-----------------------------------------------------------------------------
        // Variables

        private Label _uxStatus;
        private Button _uxDownloadButton;
        private UpdateChecker _updater = new UpdateChecker();






        //-- Functions --//
        //-----------------------------------------------------------------------------
        // Constructors

        internal UpdatesForm()
        {
            Text = "Check For Updates";
            Size = new System.Drawing.Size(300, 100);

            Label uxVersion = AutoControls.CreateLabel("");
            _uxStatus = AutoControls.CreateLabel("");

            _uxDownloadButton = AutoControls.CreateButton("Download");
            // Stays hidden until Finished reports a version that differs from the running one.
            _uxDownloadButton.Visible = false;

            FlowLayoutPanel uxPanel = AutoControls.CreateFlowLayoutPanel(FlowDirection.TopDown);
            uxPanel.Controls.AddRange(new Control[] { uxVersion, _uxStatus, _uxDownloadButton });
            
            Controls.Add(uxPanel);

            uxVersion.Text = String.Format("You are running version: {0}", GlobalSettings.DisplayVersion);
            UpdateStatus("Checking for updates...");
            _updater.Error += delegate(string message) { UpdateStatus(message); };
            _updater.Finished += delegate
            {
                string version = _updater.LatestVersion;
                // Only exact text equality counts as current; the strings are not parsed or
                // compared as numbers.
                if (version != GlobalSettings.DisplayVersion)
                {
                    UpdateStatus(String.Format("New version available: {0}", version));
                    SetDownloadDisplay(true);
                }
                else
                    UpdateStatus("This is the latest version.");
            };
            _uxDownloadButton.Click += delegate(object sender, EventArgs e)
            {
                Uri link;
                if (TryGetWebLink(_updater.DownloadFolder, out link))
                    Process.Start(link.AbsoluteUri);
                else
                    UpdateStatus("The download location is not a valid web address.");
            };
            
            // Started last, after both callbacks and the button handler are attached, so even a
            // fast result finds its handlers in place.
            _updater.Start();
        }




        //-----------------------------------------------------------------------------
        // Functions


        private static bool TryGetWebLink(string value, out Uri link)
        {
            // When parsing fails, TryCreate leaves link null and the method returns false;
            // otherwise the scheme alone decides.
            if (!Uri.TryCreate(value, UriKind.Absolute, out link))
                return false;

            return link.Scheme == Uri.UriSchemeHttp
                || link.Scheme == Uri.UriSchemeHttps
                || link.Scheme == Uri.UriSchemeFtp;
        }

        /// <summary>
        /// Called from the worker thread through Finished, so it re-invokes itself with the same
        /// argument on the thread that owns the form and sets Visible there.
        /// </summary>
        private void SetDownloadDisplay(bool show)
        {
            if (InvokeRequired) // the hidden button has no handle of its own under Mono
                Invoke(new VoidHandler<bool>(SetDownloadDisplay), show);
            else
                _uxDownloadButton.Visible = show;
        }

        /// <summary>
        /// Invoke blocks the worker until the UI thread has set the text, so messages appear in the
        /// order they were raised.
        /// </summary>
        private void UpdateStatus(string message)
        {
            if (_uxStatus.InvokeRequired)
                _uxStatus.Invoke(new VoidHandler<string>(UpdateStatus), message);
            else
                _uxStatus.Text = message;
        }






        //-----------------------------------------------------------------------------
        // Update Checker Class

        private class UpdateChecker
        {
            //-----------------------------------------------------------------------------
            // Variables

            private static readonly string _XmlPath = Environment.GetEnvironmentVariable("DAQCENTRAL_UPDATE_FEED") ?? @"ftp://ftp.updates.example/public/products/RSS/daq_central.xml";

            /// <summary>
            /// Both stay empty until the feed supplies a link or title, and keep any value read
            /// before a parse error.
            /// </summary>
            private string _downloadFolder = "";
            private string _latestVersion = "";
            /// <summary>
            /// Starting as empty delegates lets the checker raise them without null checks when
            /// nobody has subscribed.
            /// </summary>
            private VoidHandler<string> _error = delegate { };
            private VoidHandler _finished = delegate { };






            //-- Events --//
            //-----------------------------------------------------------------------------
            // Constructors

            public UpdateChecker()
            {
            }



            //-----------------------------------------------------------------------------
            // Events

            internal event VoidHandler<string> Error
            {
                add { _error += value; }
                remove { _error -= value; }
            }
            internal event VoidHandler Finished
            {
                add { _finished += value; }
                remove { _finished -= value; }
            }








            //-- Properties --//
            //-----------------------------------------------------------------------------
            // Properties

            internal string DownloadFolder
            {
                get { return _downloadFolder; }
            }

            internal string LatestVersion
            {
                get { return _latestVersion; }
            }






            //-- Functions --//
            //-----------------------------------------------------------------------------
            // Initialization

            internal void Start()
            {
                // Each call starts a new thread at the default foreground setting, so the process
                // keeps running until the check ends, even after the form closes.
                System.Threading.Thread tempThread = new System.Threading.Thread(CheckForUpdatesThread);
                tempThread.Start();
            }


            //-----------------------------------------------------------------------------
            // Checking for Update

            // This object (specifically, the thread) will access the update feed at _XmlPath,
            //      parse it for <item> blocks, find the most recent version string, and save this and the link value found within the <channel></channel>
            //      blocks into the corresponding variables (_latestVersion and _downloadFolder).  The XML reader functions are described at
            //      http://msdn.microsoft.com/en-us/library/system.xml.xmlreader.aspx 
            private void CheckForUpdatesThread()
            {
                XmlReader reader = null;


                // Opening the feed is guarded apart from parsing; each failure type gets its own
                // message and ends the run without Finished.
                try
                {
                    // Open the update feed.
                    reader = XmlReader.Create(_XmlPath);
                }
                catch (System.Security.SecurityException)
                {
                    _error("Security exception when accessing update server.");
                    return;
                }
                catch (FileNotFoundException)
                {
                    _error("Unable to contact update server.");
                    return;
                }
                catch
                {
                    _error("Error contacting update server.");
                    return;
                }


                // The using block closes the feed on every exit, including the return from the
                // parse catch.
                using (reader)
                {
                    try
                    {
                        // Read to the channel field.
                        if (reader.ReadToFollowing("channel"))
                        {
                            // Read until the end of the channel.
                            while (reader.Read())
                            {
                                // Each link element seen overwrites _downloadFolder, so the last
                                // one wins; links inside an item are consumed by the subtree
                                // reader and never reach this branch.
                                if (reader.IsStartElement("link"))
                                {
                                    _downloadFolder = reader.ReadElementContentAsString();
                                }
                                else if (reader.IsStartElement("item"))
                                {
                                    // Get the subtree for the item.
                                    XmlReader itemReader = reader.ReadSubtree();
                                    // Disposing the subtree reader leaves the outer reader on the
                                    // item's end tag, so the outer loop continues after the item.
                                    using (itemReader)
                                    {
                                        // Read until the end of the item.
                                        while (itemReader.Read())
                                        {
                                            if (itemReader.IsStartElement("title"))
                                            {
                                                // Each title overwrites the previous one, so with
                                                // items titled 2.0 then 1.9 the stored version is
                                                // 1.9: the last title read wins, not the first or
                                                // highest.
                                                _latestVersion = itemReader.ReadElementContentAsString();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        _error("Error parsing update feed.");
                        return;
                    }
                }


                // Reached only after the reader is disposed without error; if the feed has no
                // channel element, both values are still empty.
                _finished();
            }
        }
    } // UpdatesForm
}
