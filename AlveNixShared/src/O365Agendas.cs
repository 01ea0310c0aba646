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

        private Microsoft.Graph.Models.DriveItem Root { get; set; }
        private Microsoft.Graph.Models.DriveItem Parent { get; set; }
        private Microsoft.Graph.Models.DriveItem zenleRenAgendasFolder { get; set; }

        private GraphServiceClient _graph { get; set; }
        private string driveId { get; set; }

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
            driveId = (await _graph.Me.Drive.GetAsync()).Id;
            Parent = await _graph.Drives[driveId].Items["root"].GetAsync();
            Root = Parent;
            var children = await _graph.Drives[driveId].Items["root"].Children.GetAsync();

            // Root serves as the not-found value: if the result is still the same object as Root,
            // no "alveNix" child was listed and the folder is created.
            var zenleRenFolder = children.Value.Where(a => a.Name == "alveNix").FirstOrDefault() ?? Root;
            if (zenleRenFolder == Root)
            {
                var driveItem = new Microsoft.Graph.Models.DriveItem
                {
                    Name = "alveNix",
                    Folder = new Microsoft.Graph.Models.Folder(),
                    AdditionalData = new Dictionary<string, object>
                {
                    {"@microsoft.graph.conflictBehavior", "rename" }
                }
                };
                zenleRenFolder = await _graph.Drives[driveId].Items["root"].Children.PostAsync(driveItem);
            }
            // Reread the children from whichever folder was found or just created.
            children = await _graph.Drives[driveId].Items[zenleRenFolder.Id].Children.GetAsync();
            
            //* Get the agendas folder from the folder structure
            //
            zenleRenAgendasFolder = children.Value.Where(a => a.Name == "Agendas").FirstOrDefault() ?? zenleRenFolder;
            // Same pattern one level down: the parent folder stands for "Agendas not found".
            if (zenleRenAgendasFolder == zenleRenFolder)
            {
                var driveItem = new Microsoft.Graph.Models.DriveItem
                {
                    Name = "Agendas",
                    Folder = new Microsoft.Graph.Models.Folder(),
                    AdditionalData = new Dictionary<string, object>
                {
                    {"@microsoft.graph.conflictBehavior", "rename" }
                }
                };
                zenleRenAgendasFolder = await _graph.Drives[driveId].Items[zenleRenFolder.Id].Children.PostAsync(driveItem);
            }
            children = await _graph.Drives[driveId].Items[zenleRenAgendasFolder.Id].Children.GetAsync();

            // Only the ".agenda" files of the Agendas folder are agendas; subfolders and other
            // files there are passed over.
            var agendaFiles = children.Value.Where(a => a.Name.EndsWith(".agenda")).ToList();
            AgendaCount = agendaFiles.Count;

            Agendas = new List<Agenda>();
            
            // Every agenda file is downloaded and deserialized as an Agenda. The item is fetched
            // again because the download URL is read from the AdditionalData of that per-item
            // request.
            foreach(var child in agendaFiles)
            {
                var file = await _graph.Drives[driveId].Items[child.Id].GetAsync();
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
            // Errors reach the caller, and only a deletion that went through takes the agenda out
            // of the in-memory Agendas list.
            try
            {
                var children = await _graph.Drives[driveId].Items[zenleRenAgendasFolder.Id].Children.GetAsync();
                
                foreach(var child in children.Value)
                {
                    if (child.Name == agenda.Name + ".agenda")
                    {
                        await _graph.Drives[driveId].Items[child.Id].DeleteAsync();
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
            Agendas.Remove(agenda);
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

            var file = new Microsoft.Graph.Models.DriveItem
            {
                Name = filename,
                File = new Microsoft.Graph.Models.FileObject()
            };

            try
            {
                // Two calls: create the empty file item, then upload the JSON into it. If the
                // second call fails, an empty file may remain.
                var _file = await _graph.Drives[driveId].Items[zenleRenAgendasFolder.Id].Children.PostAsync(file);
                await _graph.Drives[driveId].Items[_file.Id].Content.PutAsync(mystream);
            }
            catch (Exception)
            {
                //failed because the file exists, or the upload failed: the caller is told
                throw;
            }
            // Remove matches by reference, since Agenda does not override Equals. The same
            // instance moves to the end; a different instance with the same Name becomes a second
            // entry. This runs only when the upload went through.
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
                var children = await _graph.Drives[driveId].Items[zenleRenAgendasFolder.Id].Children.GetAsync();
                string jsonString;
                // Three cases: no PreviousName overwrites "<Name>.agenda"; a changed Name writes
                // into "<PreviousName>.agenda" and then renames it; an unchanged Name overwrites
                // in place.
                if (string.IsNullOrEmpty(agenda.PreviousName))
                {
                    foreach (var child in children.Value)
                    {
                        if (child.Name == agenda.Name + ".agenda")
                        {
                            jsonString = System.Text.Json.JsonSerializer.Serialize(agenda);
                            using var mystream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                            Console.WriteLine("Updating Agenda");
                            await _graph.Drives[driveId].Items[child.Id].Content.PutAsync(mystream);

                        }
                    }
                }
                else
                {
                    if (agenda.PreviousName != agenda.Name)
                    {
                        foreach (var child in children.Value)
                        {
                            if (child.Name == agenda.PreviousName + ".agenda")
                            {
                                // PreviousName takes the new name before serializing, so the
                                // uploaded JSON matches the file name after the rename.
                                agenda.PreviousName = agenda.Name;
                                jsonString = System.Text.Json.JsonSerializer.Serialize(agenda);
                                using var mystream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                                Console.WriteLine("Updating Agenda");
                                await _graph.Drives[driveId].Items[child.Id].Content.PutAsync(mystream);
                                var file = new Microsoft.Graph.Models.DriveItem
                                {
                                    Name = agenda.Name + ".agenda"
                                };

                                // The rename comes after the content write; if it fails, the file
                                // holds the new content under the old name.
                                await _graph.Drives[driveId].Items[child.Id].PatchAsync(file);
                            }
                        }
                    }
                    else if (agenda.PreviousName == agenda.Name)
                    {
                        foreach (var child in children.Value)
                        {
                            if (child.Name == agenda.Name + ".agenda")
                            {
                                jsonString = System.Text.Json.JsonSerializer.Serialize(agenda);
                                using var mystream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                                Console.WriteLine("Updating Agenda");
                                await _graph.Drives[driveId].Items[child.Id].Content.PutAsync(mystream);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Same reference-based Remove/Add as AddAsync; a failed Graph call above reaches the
            // caller and skips it.
            Agendas.Remove(agenda);
            Agendas.Add(agenda);

        }
    }
}
