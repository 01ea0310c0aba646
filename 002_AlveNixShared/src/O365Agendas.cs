#region snippet_GraphAPIUsing

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Graph;
using System.Text.Json;
using System.Threading.Tasks;
using System.Text;
using System.Net.Http;

#endregion

namespace AlveNix.Shared
{
    /// <summary>
    /// Keeps each agenda as a JSON file named "&lt;Name&gt;.agenda" in alveNix/Agendas under the
    /// drive root. Setup must run first, since every other method uses _graph, zenleRenAgendasFolder
    /// and Agendas.
    /// </summary>
    public class O365Agendas
    {
        //* ***************************************************************************
        //* Globals
        //* ***************************************************************************

        public List<Agenda> Agendas { get; set; }
        public bool loaded { get; set; }
        public int AgendaCount { get; set; }

        private Microsoft.Graph.DriveItem Root { get; set; }
        private Microsoft.Graph.DriveItem Parent { get; set; }
        private Microsoft.Graph.DriveItem zenleRenAgendasFolder { get; set; }

        private GraphServiceClient _graph { get; set; }

        //* ***************************************************************************
        //* Setup() - setup the folder and load the agendas
        //* ***************************************************************************
        //
        public async Task Setup(GraphServiceClient _Graph, HttpClient _http)
        {
            _graph = _Graph;

            //* Get the root drive and the children of that drive and get
            //* the alveNix folder
            //
            Microsoft.Graph.DriveItem folder = await _graph.Me.Drive.Root.Request().GetAsync();
            Parent = folder;
            Root = Parent;
            var children = await _graph.Me.Drive.Root.Children.Request().GetAsync();

            // Root serves as the not-found value: if the result is still the same object as Root,
            // no "alveNix" child was listed and the folder is created.
            var zenleRenFolder = children.Where(a => a.Name == "alveNix").FirstOrDefault() ?? Root;
            if (zenleRenFolder == Root)
            {
                var driveItem = new Microsoft.Graph.DriveItem
                {
                    Name = "alveNix",
                    Folder = new Microsoft.Graph.Folder(),
                    AdditionalData = new Dictionary<string, object>
                {
                    {"@microsoft.grah.conflictBehvior", "rename" }
                }
                };
                folder = await _graph.Me.Drive.Root.Children.Request().AddAsync(driveItem);
                zenleRenFolder = folder;
            }
            // Reread the children from whichever folder was found or just created.
            children = await _graph.Me.Drive.Items[zenleRenFolder.Id].Children.Request().GetAsync();
            
            //* Get the agendas folder from the folder structure
            //
            zenleRenAgendasFolder = children.Where(a => a.Name == "Agendas").FirstOrDefault() ?? zenleRenFolder;
            // Same pattern one level down: the parent folder stands for "Agendas not found".
            if (zenleRenAgendasFolder == zenleRenFolder)
            {
                var driveItem = new Microsoft.Graph.DriveItem
                {
                    Name = "Agendas",
                    Folder = new Microsoft.Graph.Folder(),
                    AdditionalData = new Dictionary<string, object>
                {
                    {"@microsoft.grah.conflictBehvior", "rename" }
                }
                };
                folder = await _graph.Me.Drive.Items[zenleRenFolder.Id].Children.Request().AddAsync(driveItem);
                zenleRenAgendasFolder = folder;
            }
            children = await _graph.Me.Drive.Items[zenleRenAgendasFolder.Id].Children.Request().GetAsync();

            // Counts every child of the Agendas folder returned by this request, whatever its name
            // or type.
            AgendaCount = children.Count;

            Agendas = new List<Agenda>();
            
            // Every child is downloaded and deserialized as an Agenda, whatever its name. The item
            // is fetched again because the download URL is read from the AdditionalData of that
            // per-item request.
            foreach(var child in children)
            {
                var file = await _graph.Me.Drive.Items[child.Id].Request().GetAsync();
                object dataValue = null;

                file.AdditionalData?.TryGetValue("@microsoft.graph.downloadUrl", out dataValue);
                var json = (await _http.GetStringAsync(dataValue.ToString()));
                Agenda _Agenda = System.Text.Json.JsonSerializer.Deserialize<Agenda>(json);
                Agendas.Add(_Agenda);
               

            }

            // Set only after every agenda has been read; an exception in any earlier step leaves
            // it false.
            loaded = true;

        }
        //* ---------------------------------------------------------------------
        //* DeleteAsync() - Delete the agenda
        //* ---------------------------------------------------------------------
        //
        public async Task DeleteAsync(Agenda agenda)
        {
            // Deletes every file named Name + ".agenda", so "Weekly" removes "Weekly.agenda".
            // Errors are swallowed, and the in-memory Agendas list is never changed here.
            try
            {
                var children = await _graph.Me.Drive.Items[zenleRenAgendasFolder.Id].Children.Request().GetAsync();
                
                foreach(var child in children)
                {
                    if (child.Name == agenda.Name + ".agenda")
                    {
                        await _graph.Me.Drive.Items[child.Id].Request().DeleteAsync();
                    }
                }

            }
            catch (Exception)
            {
                
            }
        }
        //* ---------------------------------------------------------------------
        //* AddAsync() - Add the agenda
        //* ---------------------------------------------------------------------
        //
        public async Task AddAsync(Agenda agenda)
        {
            // Marks the file name as current, so a later UpdateAsync with an unchanged Name
            // overwrites this file rather than renaming.
            agenda.PreviousName = agenda.Name;
            string jsonString = System.Text.Json.JsonSerializer.Serialize(agenda);
            string filename = agenda.Name + ".agenda";

            using var mystream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));

            var file = new Microsoft.Graph.DriveItem
            {
                Name = filename,
                File = new Microsoft.Graph.File()
            };

            try
            {
                // Two calls: create the empty file item, then upload the JSON into it. If the
                // second call fails, an empty file may remain.
                var _file = await _graph.Me.Drive.Items[zenleRenAgendasFolder.Id].Children.Request().AddAsync(file);
                await _graph.Me.Drive.Items[_file.Id].Content.Request().PutAsync<Microsoft.Graph.DriveItem>(mystream);
            }
            catch (Exception)
            {
                //failed because the file exists..
            }
            // Remove matches by reference, since Agenda does not override Equals. The same
            // instance moves to the end; a different instance with the same Name becomes a second
            // entry. This runs even when the upload failed.
            Agendas.Remove(agenda);
            Agendas.Add(agenda);


        }
        //* ---------------------------------------------------------------------
        //* UpdateAsync() - Update the agenda
        //* ---------------------------------------------------------------------
        //
        public async Task UpdateAsync(Agenda agenda)
        {
            try
            {
                var children = await _graph.Me.Drive.Items[zenleRenAgendasFolder.Id].Children.Request().GetAsync();
                string jsonString;
                // Three cases: no PreviousName overwrites "<Name>.agenda"; a changed Name writes
                // into "<PreviousName>.agenda" and then renames it; an unchanged Name overwrites
                // in place.
                if (string.IsNullOrEmpty(agenda.PreviousName))
                {
                    foreach (var child in children)
                    {
                        if (child.Name == agenda.Name + ".agenda")
                        {
                            jsonString = System.Text.Json.JsonSerializer.Serialize(agenda);
                            using var mystream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                            Console.WriteLine("Updating Agenda");
                            await _graph.Me.Drive.Items[child.Id].Content.Request().PutAsync<Microsoft.Graph.DriveItem>(mystream);

                        }
                    }
                }
                else
                {
                    if (agenda.PreviousName != agenda.Name)
                    {
                        foreach (var child in children)
                        {
                            if (child.Name == agenda.PreviousName + ".agenda")
                            {
                                jsonString = System.Text.Json.JsonSerializer.Serialize(agenda);
                                using var mystream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                                Console.WriteLine("Updating Agenda");
                                // jsonString was built before this line, so the uploaded JSON
                                // keeps the old PreviousName; only the in-memory agenda carries
                                // the new one.
                                agenda.PreviousName = agenda.Name;
                                await _graph.Me.Drive.Items[child.Id].Content.Request().PutAsync<Microsoft.Graph.DriveItem>(mystream);
                                var file = new Microsoft.Graph.DriveItem
                                {
                                    Name = agenda.Name + ".agenda"
                                };

                                // The rename comes after the content write; if it fails, the file
                                // holds the new content under the old name.
                                await _graph.Me.Drive.Items[child.Id].Request().UpdateAsync(file);
                            }
                        }
                    }
                    else if (agenda.PreviousName == agenda.Name)
                    {
                        foreach (var child in children)
                        {
                            if (child.Name == agenda.Name + ".agenda")
                            {
                                jsonString = System.Text.Json.JsonSerializer.Serialize(agenda);
                                using var mystream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                                Console.WriteLine("Updating Agenda");
                                await _graph.Me.Drive.Items[child.Id].Content.Request().PutAsync<Microsoft.Graph.DriveItem>(mystream);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            // Same reference-based Remove/Add as AddAsync; it runs even if every Graph call above
            // failed.
            Agendas.Remove(agenda);
            Agendas.Add(agenda);

        }
    }
}
