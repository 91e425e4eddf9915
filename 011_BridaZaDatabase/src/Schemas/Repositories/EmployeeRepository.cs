/*
 * Builds GET and PUT request queries for employee profiles, certificates, professions, access
 * rights and employee teams, and sends each one through the injected request service. Each method
 * creates a RequestQuery, adds path segments that begin with "user", then adds arguments or data
 * bodies and calls ExecuteAsync. The four Check methods wait synchronously on the task's Result,
 * while the rest await it with ConfigureAwait(false). The name, status and batch lookups all reuse
 * GetEmployeeByIdAsync and read fields from the EmployeeData it returns. The only state is the
 * request service passed to the constructor.
 */
using BridaZa.Database.Requests;
using System.Collections.Generic;
using System.Threading.Tasks;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Database.Schemas;
using BridaZa.Stuff.Providers.Users;

namespace BridaZa.Database.Schemas.Repositories;

public class EmployeeRepository : IDatabaseRepository
{
    /// <summary>
    /// Every query goes through this service, and it is set only by the constructor.
    /// </summary>
    private readonly IRequestServiceExecute requestService;

    /// <summary>
    /// The constructor is internal, so only code in the same assembly can create the repository.
    /// The service is stored without a null check, so a null service fails only on the first call.
    /// </summary>
    internal EmployeeRepository(IRequestServiceExecute irs)
    {
        requestService = irs;
    }

    /// <summary>
    /// Queries user/profile by Id together with CertificateNumber and returns the answer unparsed,
    /// so the caller decides whether the number is taken. Reading Result blocks the calling thread,
    /// and a failure from the service arrives wrapped in an AggregateException.
    /// </summary>
    public IRequestAnswer CheckCertificateIsUsed(long id, string certNumber)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null).AddPath("user", "profile")
            .AddArgument("Id", id).AddArgument("CertificateNumber", certNumber);
        return requestService.ExecuteAsync(request).Result;
    }

    public IRequestAnswer CheckEmailIsUsed(long id, string email)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null).AddPath("user", "profile")
            .AddArgument("Id", id).AddArgument("Email", email);
        return requestService.ExecuteAsync(request).Result;
    }

    /// <summary>
    /// Uses the same shape as the certificate check, but the login is sent under the argument name
    /// Username.
    /// </summary>
    public IRequestAnswer CheckLoginIsUsed(long id, string login)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null).AddPath("user", "profile")
            .AddArgument("Id", id).AddArgument("Username", login);
        return requestService.ExecuteAsync(request).Result;
    }

    /// <summary>
    /// The parameter is named login, but its value is sent as the Phone argument.
    /// </summary>
    public IRequestAnswer CheckPhoneIsUsed(long id, string login)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null).AddPath("user", "profile")
            .AddArgument("Id", id).AddArgument("Phone", login);
        return requestService.ExecuteAsync(request).Result;
    }

    /// <summary>
    /// The Id, document type and certificate number go as query arguments, not as a data body, even
    /// though this is a PUT.
    /// </summary>
    public async Task<IRequestAnswer> AddNewCertificateNumber(long id, string certificateType, string certyficateNumber)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.PUT, null)
            .AddPath("user", "EmployeeCertificateData")
            .AddArgument("Id", id)
            .AddArgument("DocumentType", certificateType)
            .AddArgument("CertificateNumber", certyficateNumber); ;

        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }

    /// <summary>
    /// Filters by Username alone, without an Id, unlike CheckLoginIsUsed.
    /// </summary>
    public async Task<IRequestAnswer> ExitingName(string name)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null).AddPath("user", "profile")
            .AddArgument("Username", name);
        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }

    /// <summary>
    /// Awaits the ids one at a time, so the list keeps their order and a repeated id adds a
    /// repeated entry. For example, ids {3, 7} send two GETs and return [employee 3, employee 7].
    /// An empty array sends no requests and returns an empty list.
    /// </summary>
    public async Task<IEnumerable<EmployeeData>> GetEmployeesByIds(params long[] ids)
    {
        List<EmployeeData> employees = new List<EmployeeData>();
        foreach (var id in ids)
            employees.Add(await GetEmployeeByIdAsync(id));
        return employees;
    }

    public async Task<EmployeeData> GetEmployeeByIdAsync(long id)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null).AddPath("user", "profile")
            .AddArgument("Id", id);
        IRequestAnswer answer = await requestService.ExecuteAsync(request).ConfigureAwait(false);
        // Whatever GetAnswerObject yields for an unknown id passes straight to callers such as
        // GetEmployeeNameByIdAsync.
        return answer.GetAnswerObject<EmployeeData>();
    }

    public async Task<IEnumerable<EmployeeProfessionData>> GetEmployeeProfessionByIdAsync(long id)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null).AddPath("user", "profile")
            .AddArgument("Professions", true).AddArgument("Id", id);

        IRequestAnswer answer =  await requestService.ExecuteAsync(request).ConfigureAwait(false);
        return answer.GetAnswerObject<IEnumerable<EmployeeProfessionData>>();
    }

    public async Task<string> GetEmployeeNameByIdAsync(long id)
    {
        var employeeData = await GetEmployeeByIdAsync(id);
        // The false flag is passed on to GetFullName unchanged.
        return employeeData.GetFullName(false);
    }

    public async Task<bool> GetEmployeeStatusByIdAsync(long id)
    {
        var employeeData = await GetEmployeeByIdAsync(id);
        // Returns the Hidden flag, so true means the employee is hidden, not active.
        return employeeData.Hidden;
    }

    public async Task<IRequestAnswer> UpdateEmployeeData(EmployeeData employeeData, IEmployeeUserPasswordData passwordData = null)
    {                                                        
        // Sends the employee object as the body of a PUT to the profile endpoint.
        IRequestQuery request = new RequestQuery(RequestQueryType.PUT, null).AddPath("user", "profile")
            .AddData(employeeData);
        // Password data is appended as a second data block only when it is given. Without it, only
        // the profile is sent.
        if(passwordData!= null)
        request.AddData(passwordData);
        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }

    public async Task<IRequestAnswer> GetProfessions()
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null)
            .AddPath("user", "professions");
        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }

    public async Task<IRequestAnswer> SetNewUserAndPassword(IEmployeeUserPasswordData userPassword)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.PUT, null).AddPath("user", "profile")
            .AddData(userPassword);
        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }

    public async Task<IRequestAnswer> GetEmployeesNameHasAccess(Functionalities functionality)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null)
            .AddPath("user", "UserAccess").AddArgument(nameof(functionality), (int)functionality);
        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }

    public async Task<IRequestAnswer> GetEmployees(bool? hidden)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null)
            .AddPath("user", "list");
        // When hidden is null the Hidden filter is left out entirely. When it is true or false,
        // the value is sent as given.
        if (hidden.HasValue)
            request.AddArgument("Hidden", hidden);
        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }

    public async Task<IRequestAnswer> GetEmployeeTeamsByFilter(string filter, int start, int count, IEnumerable<long> usedIds = null)
    {
        // Start and count page through the filtered teams, and usedIds is added even when it is
        // null.
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null)
            .AddPath("user").AddPath("group").AddArgument(nameof(filter), filter)
                .AddArgument(nameof(start), start).AddArgument(nameof(count), count)
                .AddArgument(nameof(usedIds), usedIds);
        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }

    public async Task<IRequestAnswer> GetEmployeeTeamsById(long id)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null)
            .AddPath("user", "group").AddArgument("Id",id);
        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }

    public async Task<IRequestAnswer> GetEmployeeTeams()
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null)
            .AddPath("user", "group");
        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }

    public async Task<IRequestAnswer> UpdateTeamEmployeeData(EmployeeTeamData data)
    {
        IRequestQuery request = new RequestQuery(RequestQueryType.PUT,null).AddPath("user","group").AddData(data);
        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }

    public async Task<IRequestAnswer> GetEmployeeTeamsRangeDateByDictEmpoyeeTeamId(long branchId, long? groupId)
    {
        // GroupId is added even when it is null, alongside the required BranchId, under the path
        // user/group/DATES.
        IRequestQuery request = new RequestQuery(RequestQueryType.GET, null).AddPath("user", "group", "DATES")
            .AddArgument("GroupId", groupId).AddArgument("BranchId", branchId);
        return await requestService.ExecuteAsync(request).ConfigureAwait(false);
    }
}
