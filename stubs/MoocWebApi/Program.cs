// Stand-in for the MOOC Web API server: the TotalScore calls that the module makes, over the
// courses in marks.json, kept in memory.
using System.Text.Json.Nodes;

var app = WebApplication.Create(args);
var courses = JsonNode.Parse(File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, "marks.json")))!.AsArray();

JsonObject? Course(string courseid) =>
    courses.Select(course => course!.AsObject()).FirstOrDefault(course => (string?)course["CourseId"] == courseid);

app.MapGet("/MOOC/TotalScore/GetCourse", (string courseid, string termCode) =>
{
    lock (courses)
    {
        var course = Course(courseid);
        if (course == null || (string?)course["TermCode"] != termCode) return Results.NotFound();
        return Results.Text(course["Students"]!.ToJsonString(), "application/json");
    }
});

app.MapGet("/MOOC/TotalScore/SetWeight", (string courseid, double weight) =>
{
    lock (courses)
    {
        var course = Course(courseid);
        if (course == null) return Results.NotFound();
        course["Weight"] = weight;
        return Results.Ok();
    }
});

app.MapPost("/MOOC/TotalScore/SetStudentGradeScore", (string courseid, string studentid, int grade, int score) =>
{
    lock (courses)
    {
        var student = Course(courseid)?["Students"]!.AsArray().FirstOrDefault(s => (string?)s!["StudentId"] == studentid);
        if (student == null) return Results.NotFound();
        student["Grade"] = grade;
        student["Score"] = score;
        return Results.Ok();
    }
});

app.Run();
