// Stand-in for the trading back office the Backoffice Mobile app talks to: serves the broker list and the gateway API on 127.0.0.1, publishes quotes and reflections on Redis.
using System.Net;
using BackofficeServer;

static string? Env(string name) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : null;
static IResult Ok(object? data) => Results.Json(new { success = true, message = "", httpStatus = 200, data }, Store.Json);
static IResult Fail(int status, string message) =>
    Results.Json(new { success = false, message, httpStatus = status, data = (object?)null }, Store.Json, statusCode: status);

var port = int.TryParse(Env("BACKOFFICE_SERVER_PORT"), out var pn) && pn is > 0 and < 65536 ? pn : 5055;
var redis = Env("BACKOFFICE_REDIS") ?? "127.0.0.1:6379";
var seedPath = Env("BACKOFFICE_SEED") ?? Path.Combine(AppContext.BaseDirectory, "Seed.json");

var store = Store.Load(seedPath);
var bus = new Bus(redis);

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
var app = builder.Build();

// Every refusal, also an unexpected one, is the JSON envelope: the app ignores the HTTP status and reads the body.
app.Use(async (ctx, next) =>
{
    try { await next(ctx); }
    catch (ApiError e) when (!ctx.Response.HasStarted) { await Fail(e.Status, e.Message).ExecuteAsync(ctx); }
    catch (BadHttpRequestException e) when (!ctx.Response.HasStarted) { await Fail(400, e.Message).ExecuteAsync(ctx); }
    catch (Exception e) when (!ctx.Response.HasStarted)
    {
        Console.Error.WriteLine($"BackofficeServer: {ctx.Request.Method} {ctx.Request.Path}: {e}");
        await Fail(400, "Request failed: " + e.Message).ExecuteAsync(ctx);
    }
});

IResult Locked(Func<IResult> f) { lock (store) return f(); }
Session Me(HttpContext c) => (Session)c.Items["session"]!;

// ---- broker list (the app's LoadBrokers; rnd is ignored) ----
app.MapGet("/serials/mobilecompanies.json", () => Locked(() => Results.Json(store.Brokers(port, redis), Store.Plain)));

var gw = app.MapGroup("/apigateway");

// The only call without a token
gw.MapPost("/login/api/v1/login", async (HttpContext c) =>
{
    var b = await Req.Body(c);
    return Locked(() => Ok(store.LoginUser(Req.S(b, "companyName"), Req.S(b, "userName"), Req.S(b, "password"), Req.S(b, "deviceType"), Req.Ip(c), bus)));
});

async ValueTask<object?> Auth(EndpointFilterInvocationContext f, EndpointFilterDelegate next)
{
    Session? s;
    lock (store) s = store.SessionFor(f.HttpContext.Request.Headers.Authorization.ToString());
    if (s == null) return Fail(401, "Unauthorized");
    f.HttpContext.Items["session"] = s;
    return await next(f);
}

var login = gw.MapGroup("/login/api/v1").AddEndpointFilter(Auth);
var adm = gw.MapGroup("/admin/api/v1").AddEndpointFilter(Auth);
var trd = gw.MapGroup("/trading/api/v1").AddEndpointFilter(Auth);

// Each reply is computed under the store's lock, for the caller's session and the request's query.
IResult R(HttpContext c, Func<Session, Req, object?> f) => Locked(() => Ok(f(Me(c), new Req(c))));
async Task<IResult> W(HttpContext c, Func<Session, System.Text.Json.JsonElement, object?> f)
{
    var body = await Req.Body(c);
    return Locked(() => Ok(f(Me(c), body)));
}
object Named(List<Policy> l) => l.Select(p => new { id = p.Id, policyName = p.PolicyName }).ToList();

login.MapDelete("/logout", (HttpContext c) => R(c, (s, _) => { store.Logout(s, bus); return null; }));

adm.MapGet("/currencyType", (HttpContext c) => R(c, (_, _) => new object[] { new { id = 1, name = "Script" }, new { id = 2, name = "Group" } }));
adm.MapGet("/user/get/live/users", (HttpContext c) => R(c, (s, _) => store.LiveUsers(s)));
adm.MapGet("/user/{userId:long}/transactionLogs", (HttpContext c, long userId) => R(c, (s, q) => store.TrxLogs(s, userId, q)));
adm.MapGet("/user", (HttpContext c) => R(c, (s, _) => store.UsersOf(s)));
adm.MapGet("/currency", (HttpContext c) => R(c, (_, _) => store.ScriptsOut()));
adm.MapGet("/dealer/policy/{platform:int}/{policyId:long}", (HttpContext c, int platform, long policyId) => R(c, (_, _) => store.GenericPolicy(platform, policyId)));
adm.MapPost("/money/transaction", Task<IResult> (HttpContext c) => W(c, (s, b) => store.MoneyTransaction(s, b, Req.Ip(c), bus)));
adm.MapGet("/report/money/transaction/{userId:long}", (HttpContext c, long userId) => R(c, (s, q) => store.MoneyReport(s, userId, q)));
adm.MapGet("/report/users/details/{userId:long}", (HttpContext c, long userId) => R(c, (s, _) => store.UsersDetails(s, userId)));
adm.MapGet("/dealer/policy/{platform:int}", (HttpContext c, int platform) => R(c, (_, q) => store.GenericPolicies(platform, q.Bool("withDetail", false))));
adm.MapGet("/currency/policy/{platform:int}", (HttpContext c, int platform) => R(c, (_, _) => store.CurrencyPolicies(platform)));
adm.MapGet("/roboDealerPolicy", (HttpContext c) => R(c, (_, _) => Named(store.Policies.RoboDealer)));
adm.MapGet("/accountMirroringPolicy", (HttpContext c) => R(c, (_, _) => Named(store.Policies.AccountMirroring)));
adm.MapGet("/agentCommissionPolicy", (HttpContext c) => R(c, (_, _) => Named(store.Policies.AgentCommission)));
adm.MapGet("/report/closed/positions/{userId:long}", (HttpContext c, long userId) => R(c, (s, q) => store.ClosedPositions(s, userId, q)));
adm.MapGet("/report/open/history/report/{userId:long}/{posType}", (HttpContext c, long userId, string posType) => R(c, (s, q) => store.OpenHistory(s, userId, posType, q)));
adm.MapGet("/report/orders/{userId:long}/{orderType}", (HttpContext c, long userId, string orderType) => R(c, (s, q) => store.OrdersReport(s, userId, orderType, q)));
adm.MapGet("/report/login/history/{userId:long}", (HttpContext c, long userId) => R(c, (s, q) => store.LoginHistory(s, userId, q)));
adm.MapGet("/report/pending/open/positions/{userId:long}", (HttpContext c, long userId) => R(c, (s, q) => store.RoboOpenReport(s, userId, q)));
adm.MapGet("/report/pending/closed/positions/{userId:long}", (HttpContext c, long userId) => R(c, (s, q) => store.RoboCloseReport(s, userId, q)));

trd.MapGet("/userFinancials/{userId:long}", (HttpContext c, long userId) => R(c, (s, _) => store.UserFinancials(s, userId)));
trd.MapGet("/user/{userId:long}/closedSummary", (HttpContext c, long userId) => R(c, (s, q) => store.ClosedSummary(s, userId, q)));
trd.MapGet("/user/{userId:long}/openedSummary", (HttpContext c, long userId) => R(c, (s, _) => store.OpenedSummary(s, userId)));
trd.MapPost("/trading/manual/new/market", Task<IResult> (HttpContext c) => W(c, (s, b) => store.ManualPosition(s, b, Req.Ip(c), bus)));
trd.MapGet("/report/open/positions/{userId:long}/{posType}", (HttpContext c, long userId, string posType) => R(c, (s, q) => store.OpenPositions(s, userId, posType, q)));
trd.MapGet("/report/finance", (HttpContext c) => R(c, (s, q) => store.Finance(s, q)));

app.MapFallback((HttpContext c) => Fail(404, $"Not found: {c.Request.Method} {c.Request.Path}"));

// ---- quotes: every second on messageQueue ----
app.Lifetime.ApplicationStarted.Register(() =>
{
    Console.WriteLine($"BackofficeServer listening on http://127.0.0.1:{port}/ (Redis {redis}, seed {seedPath})");
    _ = Task.Run(async () =>
    {
        using var timer = new PeriodicTimer(TimeSpan.FromSeconds(1));
        try
        {
            while (await timer.WaitForNextTickAsync(app.Lifetime.ApplicationStopping))
            {
                List<Dictionary<string, object>> quotes;
                lock (store) quotes = store.Tick();
                bus.Publish("messageQueue", quotes);
            }
        }
        catch (OperationCanceledException) { }
    });
});

app.Run();
