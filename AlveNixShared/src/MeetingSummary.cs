/*
 * Builds an HTML summary of one meeting and emails it to a single attendee through Microsoft
 * Graph. It first fetches the meeting's calendar event from the signed-in user's calendar, but
 * uses only its location. All other content comes from the IMeeting object, and every dynamic
 * value goes through Encode before it is placed in the HTML. The message is sent with Me.SendMail,
 * so it goes out from the signed-in account.
 */
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Me.SendMail;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace AlveNix.Shared
{
    public static class MeetingSummary
    {
        /// <summary>
        /// Converts any value to its ToString text and HTML-encodes it, so names or descriptions
        /// containing characters such as &lt; or &amp; render as text rather than markup.
        /// </summary>
        private static string Encode(object value)
        {
            return WebUtility.HtmlEncode(value?.ToString());
        }

        public static async Task SendMeetingSummary(IMeeting runningMeeting, GraphServiceClient _graph, Attendee attendee)
        {
            // The event is looked up by meetingId in the signed-in user's calendar; if this call
            // throws, no mail is built or sent.
            var eventResponse = await _graph.Me.Events[runningMeeting.meetingId].GetAsync();

            var emailMessage = new StringBuilder();
            
            emailMessage.AppendLine("<h1>Meeting Summary</h1>");

            // StartDate is converted to the local time zone of the machine running this code, and
            // the date and time are formatted with that machine's culture.
            emailMessage.AppendLine($"<p>This email contains the summary of the meeting held on {runningMeeting.StartDate.ToLocalTime().ToShortDateString()} at {runningMeeting.StartDate.ToLocalTime().ToShortTimeString()}. It was compiled using alveNix. For more information, see the end of this message.</p>");

            emailMessage.AppendLine($"<p><strong>Meeting Location: </strong>{Encode(eventResponse.Location.DisplayName)}</p>");

            // Hours and Minutes of the stored Duration, so 90 minutes prints as "1 hours 30 minutes".
            var meetingDuration = runningMeeting.Duration.Hours + " hours " + runningMeeting.Duration.Minutes + " minutes";

            emailMessage.AppendLine($"<p><strong>Meeting Duration: </strong>{meetingDuration}</p>");

            emailMessage.AppendLine("<br/>");
            emailMessage.AppendLine("<h2>Attendees</h2>");
            emailMessage.AppendLine("<ul>");
            // Each attendee becomes one list item of name, email and presence, separated by
            // dashes.
            foreach ( MeetingAttendee attend in runningMeeting.Attendees)
            {
                emailMessage.AppendLine($"<li>{Encode(attend.Name)} - {Encode(attend.Email)} - {Encode(attend.Presence)}</li>");
            }
            emailMessage.AppendLine("</ul>");

            emailMessage.AppendLine("<h2>Agenda</h2>");

            // Only a null agenda prints the placeholder; an empty list produces an empty ordered
            // list instead.
            if (runningMeeting.MeetingAgenda == null)
            {
                emailMessage.AppendLine("No Agenda Defined");
            } else
            {
                emailMessage.AppendLine("<ol>");
                foreach (MeetingAgendaItems item in runningMeeting.MeetingAgenda)
                {
                    emailMessage.AppendLine($"<li>{Encode(item.Title)}</li>"); ;
                }
                emailMessage.AppendLine("</ol>");
            }

            emailMessage.AppendLine("<h2>Decisions</h2>");

            // Here both null and an empty list print the placeholder, unlike the agenda and action
            // item checks.
            if (runningMeeting.Decisions == null || runningMeeting.Decisions.Count == 0)
            {
                emailMessage.AppendLine("<p>No Decisions Made.</p>");
            } else
            {
                emailMessage.AppendLine("<ul>");
                foreach (var item in runningMeeting.Decisions)
                {
                    emailMessage.AppendLine($"<li>{Encode(item.Title)} - {Encode(item.Status)} - {Encode(item.Description)}</li>");
                }
                emailMessage.AppendLine("</ul>");
            }

            emailMessage.AppendLine("<h2>Action Items</h2>");

            // As with the agenda, only null prints the placeholder; an empty list gives an empty
            // bullet list.
            if (runningMeeting.ActionItems == null)
            {
                emailMessage.Append("<p>No Action items</p>"); ;
            }
            else
            {
                emailMessage.AppendLine("<ul>");
                foreach (ZenleRenTask item in runningMeeting.ActionItems)
                {
                    // Completed is shown as whatever its ToString returns.
                    emailMessage.AppendLine($"<li>{Encode(item.title)} - {Encode(item.Completed)} - {Encode(item.body)}</li>");
                }
                emailMessage.AppendLine("</ul>");
            }

            emailMessage.AppendLine("<br/>");
            emailMessage.AppendLine("<p>This summary produced by alveNix&reg; a Microsoft 365 integrated solution for working with meetings.</p>");
            emailMessage.AppendLine("<br/>");
            emailMessage.AppendLine("<br/>");


            // The subject is plain text, so Name is not encoded, while the body is marked as HTML
            // so its tags render.
            Message message = new Message
            {
                Subject = $"Meeting Summary for {runningMeeting.Name}",
                Body = new ItemBody
                {
                    ContentType = BodyType.Html,
                    Content = emailMessage.ToString()
                },
                ToRecipients = new List<Recipient>()
                {
                    new Recipient
                    {
                        // The attendee's EmailAddress object is reused as the only recipient; each
                        // attendee needs a separate call.
                        EmailAddress = attendee.EmailAddress
                    }
                }
            };

            Console.WriteLine("About to send meeting message");
            // Nothing here catches exceptions, so a send failure reaches the caller.
            await _graph.Me.SendMail.PostAsync(new SendMailPostRequestBody { Message = message });
        }
    }
}
