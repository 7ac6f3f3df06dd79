/*
 * Calls the total-score web API over HTTP. Each method joins the configured base address with a
 * fixed controller/action path and puts its URL-encoded arguments into the query string. It sends
 * the request with the HttpClient from the token service and throws on a non-success status.
 * GetCourseTotalScore deserializes the JSON reply into mark records, while the two setters send
 * all their data in the query string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Client.CourseTabs.TotalScore.Interface;
using Client.Infrastructure.ServiceInterface;
using Model.WebApi;
using Newtonsoft.Json;

namespace Client.CourseTabs.TotalScore.Service
{
    public class TotalScoreWebApiService : ITotalScoreWebApiService
    {
        private readonly IClientTokenService _clientTokenService;
        private readonly IHostConfigurationService _hostConfigurationService;
        public TotalScoreWebApiService(IClientTokenService clientTokenService
            , IHostConfigurationService hostConfigurationService)
        {
            _clientTokenService = clientTokenService;
            _hostConfigurationService = hostConfigurationService;
        }

        public async Task<IEnumerable<StudentMarksRecord>> GetCourseTotalScore(string courseid, string termCode)
        {
            // The path is combined with standard relative-URI rules, so a base address whose path
            // lacks a trailing slash loses its last segment.
            var baseuri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
             // FormUrlEncodedContent is used only to produce an escaped key=value&key=value
             // string; it is never sent as a body.
             var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("courseid", courseid),
                new KeyValuePair<string, string>("termCode", termCode),
            });
             var paramstring = await content.ReadAsStringAsync();
             // For courseid 42 and termCode T1 this gives
             // MOOC/TotalScore/GetCourse/?courseid=42&termCode=T1.
             var seg = string.Format("{0}/{1}/?{2}", "MOOC/TotalScore", "GetCourse", paramstring);
             var message = await client.GetAsync(new Uri(baseuri, seg));
             // Throws HttpRequestException for any non-2xx status before the body is read.
             message.EnsureSuccessStatusCode();
             var respstring = await message.Content.ReadAsStringAsync();
             // A reply whose body is JSON null yields null rather than an empty sequence.
             return JsonConvert.DeserializeObject<IEnumerable<StudentMarksRecord>>(respstring);

        }

        public async Task SetCourseWeight(string courseid, double weight)
        {
            var baseuri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("courseid", courseid), 
                new KeyValuePair<string, string>("weight", weight.ToString()),
            });
            var paramstring = await content.ReadAsStringAsync();
            var seg = string.Format("{0}/{1}/?{2}", "MOOC/TotalScore", "SetWeight", paramstring);
            var message = await client.GetAsync(new Uri(baseuri, seg));
            // The reply body is ignored; only the status code is checked.
            message.EnsureSuccessStatusCode();
        }

        public async Task SetStudentGradeScore(string courseid, string studentid, int grade, int score)
        {
            var baseuri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("courseid", courseid),
                new KeyValuePair<string, string>("studentid", studentid),
                new KeyValuePair<string, string>("grade", grade.ToString()),
                new KeyValuePair<string, string>("score", score.ToString()),
            });
            // Callers block on this task from the UI thread, so no continuation may wait for it.
            var paramstring = await content.ReadAsStringAsync().ConfigureAwait(false);
            var seg = string.Format("{0}/{1}/?{2}", "MOOC/TotalScore", "SetStudentGradeScore", paramstring);
            // The arguments travel in the query string, so the POST carries no body.
            var message = await client.PostAsync(new Uri(baseuri, seg), null).ConfigureAwait(false);
            message.EnsureSuccessStatusCode();
        }
    }
}
