// Stand-in for the cloud service's web API, which can't be had: an ASP.NET Core minimal API with its
// data in memory, loaded from seed.json beside it; every answer is computed from that data.
// Listens on 127.0.0.1:5081 unless --urls says otherwise.
using System.Text.Json;

namespace Server;

public class Program
{
    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        if (builder.Configuration["urls"] == null)
            builder.WebHost.UseUrls("http://127.0.0.1:5081");
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        builder.Services.AddSingleton(store);
        var app = builder.Build();
        var root = app.MapGroup("/Main");

        root.MapPost("/Token", (HttpRequest request) =>
        {
            var form = request.Form;
            lock (store)
            {
                var user = store.Users.FirstOrDefault(u => u.UserName == form["username"] && u.Password == form["password"]);
                if (form["grant_type"] != "password" || user == null)
                    return Results.Json(new { error = "invalid_grant", error_description = "用户名或密码不正确。" }, statusCode: 400);
                var token = Guid.NewGuid().ToString("N");
                store.Tokens[token] = user.UserName;
                return Results.Json(new { access_token = token, token_type = "bearer" });
            }
        });

        var api = root.MapGroup("/api").AddEndpointFilter(async (context, next) =>
        {
            var header = context.HttpContext.Request.Headers.Authorization.ToString();
            lock (store)
            {
                var user = header.StartsWith("Bearer ") && store.Tokens.TryGetValue(header.Substring(7), out var name)
                    ? store.Users.First(u => u.UserName == name) : null;
                if (user == null)
                    return Results.Json(new { Message = "已拒绝为此请求授权。" }, statusCode: 401);
                context.HttpContext.Items["user"] = user;
            }
            return await next(context);
        });
        User Caller(HttpContext context) => (User)context.Items["user"];
        IResult Refuse(string message) => Results.Json(new { Message = message }, statusCode: 400);
        List<Shot> CompanyShots(HttpContext context) => store.Shots.Where(s => s.CompanyId == Caller(context).CompanyId).ToList();

        api.MapGet("/GetNewVersion", (string os, string ver) =>
            Results.Json(Version.Parse(ver) < Version.Parse(store.MinimumVersion) ? store.UpdateUrl : ""));

        api.MapGet("/Account/GetUserLoginInfo", (HttpContext context, string os, string ver) =>
        {
            var user = Caller(context);
            return new
            {
                user.DisplayName, user.PageType, user.LoginMessage, UserRoles = user.Roles,
                ShouldChangePassword = user.Password.Length < 6
            };
        });
        api.MapPost("/Account/ChangePassword", (HttpContext context, JsonElement body) =>
        {
            var user = Caller(context);
            string Get(string name) => body.TryGetProperty(name, out var value) ? value.GetString() : null;
            var newPassword = Get("NewPassword") ?? "";
            lock (store)
            {
                if (Get("OldPassword") != user.Password)
                    return Refuse("原始密码不正确。");
                if (newPassword != Get("ConfirmPassword"))
                    return Refuse("新密码和确认密码不匹配。");
                if (newPassword.Length < 6)
                    return Refuse("新密码至少需要6个字符。");
                user.Password = newPassword;
                return Results.Ok();
            }
        });
        api.MapPost("/Account/Logout", (HttpContext context) =>
        {
            lock (store)
                store.Tokens.Remove(context.Request.Headers.Authorization.ToString().Substring(7));
            return Results.Ok();
        });
        api.MapGet("/Account/GetUserInfo", (HttpContext context) =>
        {
            var user = Caller(context);
            lock (store)
            {
                var company = store.Company(user.CompanyId) ?? new Company();
                return new
                {
                    user.PhoneNumber, CompanyName = company.Name, CompanyRegistrationDate = company.RegistrationDate,
                    CompanyExpireDate = company.ExpireDate, CurDevicesCount = store.ActiveCount(company.Id), MaxDevicesCount = company.MaxDevices
                };
            }
        });
        root.MapPut("/api/Debug/PutUnHandleException", (Report report) =>
        {
            lock (store)
                store.Reports.Add(report);
            Console.WriteLine("未处理的异常 [{0} {1}]: {2}", report.Device, report.OS, report.Msg);
            return Results.Ok();
        });

        var admin = api.MapGroup("/SuperAdministrators").AddEndpointFilter(async (context, next) =>
            Caller(context.HttpContext).Roles.Contains(100) ? await next(context)
                : Results.Json(new { Message = "只有超级管理员可以进行此操作。" }, statusCode: 403));
        admin.MapPost("/CreateNewCompany", (Company company) =>
        {
            lock (store)
            {
                if (string.IsNullOrWhiteSpace(company.Name))
                    return Refuse("公司名称不能为空。");
                if (store.Companies.Any(c => c.Name == company.Name))
                    return Refuse("公司名称已存在。");
                if (company.Type != 1 && company.Type != 2)
                    return Refuse("请选择公司类型。");
                company.Id = store.Companies.Max(c => c.Id) + 1;
                company.RegistrationDate = DateTime.Today;
                company.ExpireDate = DateTime.Today.AddYears(1);
                store.Companies.Add(company);
                return Results.Ok();
            }
        });
        admin.MapGet("/GetDeviceQRViewModel", () =>
        {
            lock (store)
                return new { ListDevices = store.Devices.Select(d => new { d.IMEI, ActivationCode = d.Code }).ToList() };
        });
        admin.MapPost("/RebootDevice", (string imei) =>
        {
            lock (store)
            {
                if (store.Device(imei) == null)
                    return Refuse("设备不存在。");
                store.Reboots.Add(imei);
            }
            Console.WriteLine("重启设备 " + imei);
            return Results.Ok();
        });
        admin.MapGet("/GetDeviceInfoUrl", (string imei) =>
        {
            lock (store)
            {
                var device = store.Device(imei);
                if (device == null)
                    return Refuse("设备不存在。");
                return Results.Ok(new
                {
                    DevInfoUrl = string.Format("http://devinfo.example:81/update/devinfo.aspx?imei={0}&code={1}&", device.IMEI, device.Code),
                    Companies = store.CompanyInfos()
                });
            }
        });
        admin.MapPut("/PutShipped", (string imei, string code, int companyId) =>
        {
            lock (store)
            {
                var device = store.Device(imei);
                if (device == null || device.Code != code)
                    return Refuse("设备不存在或激活码不正确。");
                device.ShippedTo = companyId;
                return Results.Ok();
            }
        });

        api.MapGet("/Active/GetActiveViewModel", () =>
        {
            lock (store)
                return new { IEMIs = store.Devices.Where(d => !d.Active).Select(d => d.IMEI).ToList(), Companies = store.CompanyInfos() };
        });
        api.MapPut("/Device/PutActiveAny", (ActiveSubmit submit) =>
        {
            lock (store)
            {
                var device = store.Device(submit.Iemi);
                if (device == null)
                    return Refuse("请选择要激活的设备。");
                var companyId = submit.CompanyId == -1 ? device.ShippedTo : submit.CompanyId;
                if (store.Company(companyId) == null)
                    return Refuse("请选择公司。");
                return store.Activate(device, companyId, submit);
            }
        });
        api.MapPut("/Device/PutActive", (HttpContext context, ActiveSubmit submit) =>
        {
            lock (store)
            {
                var device = store.Device(submit.Iemi);
                var company = store.Company(Caller(context).CompanyId);
                if (device == null || company == null)
                    return Refuse("设备不存在。");
                if (device.Active)
                    return Refuse("设备已激活。");
                if (company.MaxDevices != -1 && store.ActiveCount(company.Id) >= company.MaxDevices)
                    return Refuse("接入设备已达上限。");
                return store.Activate(device, company.Id, submit);
            }
        });
        api.MapGet("/Device/GetDevicesViewModel", (HttpContext context, string workshop) =>
        {
            lock (store)
            {
                var devices = store.Devices.Where(d => d.Active && d.CompanyId == Caller(context).CompanyId).ToList();
                return new
                {
                    ListWorkShop = devices.Select(d => d.WorkShop).Distinct().ToList(),
                    ListDevices = devices.Where(d => string.IsNullOrEmpty(workshop) || d.WorkShop == workshop)
                        .Select(d => new { d.IMEI, d.EquipmentName, d.WorkStatus, d.AlarmStatus, d.UseRatio }).ToList()
                };
            }
        });
        api.MapGet("/Device/GetDevicesAddNewViewModel", (string imei, string code) =>
        {
            lock (store)
            {
                var device = store.Device(imei);
                if (device == null || device.Code != code)
                    return Refuse("设备不存在或激活码不正确。");
                return Results.Ok(new { IEMI = device.IMEI, OEMName = store.Company(device.ShippedTo)?.Name ?? "" });
            }
        });

        api.MapPost("/Statistics/Post_GetStatisticsViewModel", (HttpContext context, Filter filter) =>
        {
            var shots = CompanyShots(context);
            return new
            {
                ListDieName = shots.Select(s => s.Die).Distinct().ToList(),
                ListEquipmentName = shots.Select(s => s.Machine).Distinct().ToList(),
                ListSeries = Series(shots, filter)
            };
        });
        api.MapPost("/Statistics/Post_GetStatisticsDataViewModel", (HttpContext context, Filter filter) =>
            Series(CompanyShots(context), filter));
        return app;
    }

    /// <summary>
    /// One series of shot counts, filtered by shift, die and machine when set: Week a point per day
    /// for 7 days, Month per day for 30 days, Year per month for 12 months, oldest first.
    /// </summary>
    public static object[] Series(List<Shot> shots, Filter filter)
    {
        var today = DateTime.Today;
        var chosen = shots.Where(s => (filter.ShiftsNo == 0 || s.Shift == filter.ShiftsNo)
            && (string.IsNullOrEmpty(filter.DieName) || s.Die == filter.DieName)
            && (string.IsNullOrEmpty(filter.EquipmentName) || s.Machine == filter.EquipmentName)).ToList();
        object[] points;
        if (filter.FilterType == 0)
        {
            var first = new DateTime(today.Year, today.Month, 1);
            points = Enumerable.Range(0, 12).Select(i => first.AddMonths(i - 11)).Select(month => new
            {
                Label = month.ToString("yyyy-MM"),
                Value = (double)chosen.Where(s => today.AddDays(-s.DaysAgo) >= month && today.AddDays(-s.DaysAgo) < month.AddMonths(1)).Sum(s => s.Shots)
            }).ToArray<object>();
        }
        else
        {
            var days = filter.FilterType == 1 ? 30 : filter.FilterType == 2 ? 7 : 1;
            points = Enumerable.Range(0, days).Select(i => days - 1 - i).Select(daysAgo => new
            {
                Label = today.AddDays(-daysAgo).ToString("MM-dd"),
                Value = (double)chosen.Where(s => s.DaysAgo == daysAgo).Sum(s => s.Shots)
            }).ToArray<object>();
        }
        return new object[] { new { ChartDataType = 0, ChartColor = 0xFF4B7494u, ChartType = 0, Points = points } };
    }
}

public class Store
{
    public string MinimumVersion { get; set; }
    public string UpdateUrl { get; set; }
    public List<User> Users { get; set; }
    public List<Company> Companies { get; set; }
    public List<Device> Devices { get; set; }
    public List<Shot> Shots { get; set; }
    public Dictionary<string, string> Tokens { get; } = new Dictionary<string, string>();
    public List<Report> Reports { get; } = new List<Report>();
    public List<string> Reboots { get; } = new List<string>();

    public Device Device(string imei) => Devices.FirstOrDefault(d => d.IMEI == imei);
    public Company Company(int id) => Companies.FirstOrDefault(c => c.Id == id);
    public int ActiveCount(int companyId) => Devices.Count(d => d.Active && d.CompanyId == companyId);
    public List<object> CompanyInfos() => Companies.Select(c => (object)new { id = c.Id, name = c.Name }).ToList();

    public IResult Activate(Device device, int companyId, ActiveSubmit submit)
    {
        device.Active = true;
        device.CompanyId = companyId;
        device.WorkShop = submit.WorkShop;
        device.EquipmentName = submit.EquipmentName;
        return Results.Ok();
    }
}

public class User
{
    public string UserName { get; set; }
    public string Password { get; set; }
    public string DisplayName { get; set; }
    public string PhoneNumber { get; set; }
    public string LoginMessage { get; set; }
    public int PageType { get; set; }
    public List<int> Roles { get; set; }
    public int CompanyId { get; set; }
}

public class Company
{
    public int Id { get; set; }
    [System.Text.Json.Serialization.JsonPropertyName("CompanyName")]
    public string Name { get; set; }
    [System.Text.Json.Serialization.JsonPropertyName("CompanyType")]
    public int Type { get; set; }
    public string PhoneNumber { get; set; }
    public DateTime RegistrationDate { get; set; }
    public DateTime ExpireDate { get; set; }
    public int MaxDevices { get; set; } = -1;
}

public class Device
{
    public string IMEI { get; set; }
    public string Code { get; set; }
    public int ShippedTo { get; set; } = -1;
    public bool Active { get; set; }
    public int CompanyId { get; set; } = -1;
    public string WorkShop { get; set; }
    public string EquipmentName { get; set; }
    public int WorkStatus { get; set; }
    public int AlarmStatus { get; set; }
    public int UseRatio { get; set; }
}

public record Shot(int CompanyId, int DaysAgo, int Shift, string Die, string Machine, int Shots);
public record Filter(string DieName, string EquipmentName, int ShiftsNo, int FilterType);
public record ActiveSubmit(string Iemi, int CompanyId, string EquipmentName, string WorkShop);
public record Report(string Device, string OS, string Msg);
