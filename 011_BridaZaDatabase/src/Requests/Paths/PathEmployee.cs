/*
 * Handles one employee request entirely inside the constructor: it takes the next path segment
 * from the request, opens an NHibernate session and sends the work to the matching handler. The
 * handler writes its result into the shared answer object. Every handler reads its arguments and
 * payload from the same request query, and several take further path segments from it. A
 * transaction is opened here only for non-GET requests. It is committed after the handler returns
 * or rolled back when the handler throws, so handlers that write rely on this outer transaction
 * unless they open their own.
 */
using BridaZa.Database.Requests;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.NHibernates.Queries;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Patients;
using BridaZa.Stuff.Services;
using NHibernate;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;



namespace BridaZa.Database.Requests.Paths
{
	/// <summary>
	/// Has no methods to call from outside; building an instance runs the whole request.
	/// </summary>
	public class PathEmployee
	{
		private RequestQueryAndTransferAnswer rfd;
		private IRequestQuery rq;

        public IRequestServiceFactory RequestServiceFactory { get; }

        /// <summary>
        /// The request's first path segment is consumed before dispatch, so handlers see only the
        /// segments after it. Argument errors become 400 and any other exception becomes 500.
        /// </summary>
        public PathEmployee(RequestQueryAndTransferAnswer queryAndResult, IRequestServiceFactory requestServiceFactory)
		{
			rfd = queryAndResult;
			rq = queryAndResult.RequestQuery;
			this.RequestServiceFactory = requestServiceFactory;
			string path = rq.GetAndRemoveFirstElementPath();
			using (var session = rfd.SessionFactory.OpenSession())
			{
				// With Commit flush mode, changes reach the database only when a transaction
				// commits, so a rolled-back request writes nothing.
				session.FlushMode = FlushMode.Commit;
				ITransaction transaction = null;
				if (rq.RequestType != RequestQueryType.GET)
				{
					transaction = session.BeginTransaction();
				}
				try
				{
					switch (path)
					{
						case "profile":
							Profile(session);
							break;
						case "professions":
							Professions(session);
							break;
						case "UserAccess":
							GetUsersAccess(session);
							break;
						case "group":
							PathGroup(session);
							break;
						case "list":
							List(session);
							break;
						case "EmployeeCertificateData":
							UpdateCertificate(session);
							break;
						case "members":
                            PathMember(session); 
							break;
						default:
							throw new ArgumentException($"Brak obsługi żądania {string.Join(".", rq.Paths)} dla pracownika.");
					}
				}
				catch (ArgumentException bae)
				{
					rfd.AddAnswer(HttpStatusCode.BadRequest, bae.Message);
					// The transaction is set to null after rollback so the finally block does not
					// also commit it.
					transaction?.Rollback();
					transaction?.Dispose();
					transaction = null;
				}
				catch (Exception ex)
				{
					rfd.AddAnswer(HttpStatusCode.InternalServerError, ex.Message);
					transaction?.Rollback();
					transaction?.Dispose();
					transaction = null;
				}
				finally
				{
					// A handler that only adds an error answer without throwing still reaches this
					// commit.
					if (transaction != null)
					{
						transaction.Commit();
						transaction.Dispose();
						transaction = null;
					}

				}
			}
		}

        /// <summary>
        /// Does nothing and adds no answer when the "functionality" argument is missing.
        /// </summary>
        private void GetUsersAccess(ISession session)
        {
			if (rq.HasArgument("functionality"))
			{
				int GetFunct = rq.GetArgument<int>("functionality");
                // Selects the roles that have at least one value with the requested functionality
                // number.
                var data = session.Query<EmployeePrincipalRole>().Where(x => x.Values.Any(y=>y.Functionality == GetFunct)).ToList();
                List<string> firsAndLastNames = new List<string>();
                foreach (var role in data)
				{
                    // Runs one query per matching role, skipping hidden employees. An employee
                    // matched by two roles is listed twice.
                    List<Employee> values = session.Query<Employee>().Where(x => x.Role.Contains(role.Name)&& x.Hidden==false).ToList();
					firsAndLastNames.AddRange(values.Select(x => x.FirstName + " " + x.LastName));
                }

				rfd.AddAnswer(firsAndLastNames);
			}
        }

        /// <summary>
        /// Opens its own transaction only when the session has none. Under the constructor this
        /// happens for GET, which is the only type it serves.
        /// </summary>
        private void Professions(ISession session)
		{
			using (var transaction = session.GetCurrentTransaction() == null ? session.BeginTransaction() : null)
			{
				try
				{
					if (rq.RequestType == RequestQueryType.GET)
					{
						var employeeDB = new EmployeesDB();
						var data = employeeDB.GetProfessions(session);
						rfd.AddAnswer(data);
					}
					else
					{
						rfd.AddAnswer(HttpStatusCode.InternalServerError, $"Brak obsługi dla profilu pracownika.");
						// Returns before Commit; the using block then disposes the uncommitted
						// transaction.
						return;
					}
					transaction.Commit();
				}
				catch (Exception ex)
				{
					rfd.AddAnswer(HttpStatusCode.InternalServerError, ex.Message);
					transaction.Rollback();
					return;
				}
			}
		}

		/// <summary>
		/// GET runs read-only lookups chosen by which arguments are present. PUT creates an
		/// employee, updates an employee, or changes login data, depending on which payload types
		/// can be read.
		/// </summary>
		private void Profile(ISession sesion)
		{
			switch (rq.RequestType)
			{
				case RequestQueryType.GET:
					if (rq.HasArgument("Id"))
					{
						var employeeDB = new EmployeesDB();

						// The checks run in a fixed order and only the first match runs. For
						// example, Id with both Username and Email performs only the login check.
						if (rq.HasArgument("CertificateNumber") && rq.HasArgument("Id"))
						{
							var data = employeeDB.CheckCertificateIsUsedByOtherEmployee(sesion, rq.GetArgument<long>("Id"), rq.GetArgument<string>("CertificateNumber"));
							rfd.AddAnswer(data);
						}
						else if (rq.HasArgument("Username") && rq.HasArgument("Id"))
						{
							var data = employeeDB.CheckLoginIsUsedByOtherEmployee(sesion, rq.GetArgument<long>("Id"), rq.GetArgument<string>("Username"));
							rfd.AddAnswer(data);
						}
                        else if (rq.HasArgument("Phone") && rq.HasArgument("Id"))
                        {
                            var data = employeeDB.CheckPhoneIsUsedByOtherEmployee(sesion, rq.GetArgument<long>("Id"), rq.GetArgument<string>("Phone"));
                            rfd.AddAnswer(data);
                        }
                        else if (rq.HasArgument("Email") && rq.HasArgument("Id"))
                        {
                            var data = employeeDB.CheckEmailIsUsedByOtherEmployee(sesion, rq.GetArgument<long>("Id"), rq.GetArgument<string>("Email"));
                            rfd.AddAnswer(data);
                        }
                        else if (rq.HasArgument("Id") && rq.HasArgument("Professions"))
                        {
                            var data = employeeDB.GetProfessions(sesion).Where(x => x.Employee.Id == rq.GetArgument<long>("Id"));
                            rfd.AddAnswer(data);
                        }
                        else
						{
							EmployeeData data = employeeDB.GetEmployeeById(sesion, rq.GetArgument<long>("Id"));
							rfd.AddAnswer(data);
						}
					} 
					else 
						if (rq.HasArgument("Username"))
					{
						var employeeDB = new EmployeesDB();
						var data = employeeDB.ExitingName(sesion, rq.GetArgument<string>("Username"));
						rfd.AddAnswer(data);
					}
					break;
				case RequestQueryType.PUT:
					EmployeeData employeeData = rq.GetData<EmployeeData>();
					EmployeeUserPasswordData employeeUserPasswordData;
					// When both payload types can be read, the request creates an employee and no
					// update runs.
					if (employeeData != null)
					{
						employeeUserPasswordData = rq.GetData<EmployeeUserPasswordData>();
						if (employeeUserPasswordData != null)
						{
							var employeeDB = new EmployeesDB();
							employeeData = employeeDB.CreateEmployeeData(sesion, employeeData, employeeUserPasswordData);
							rfd.AddAnswer(employeeData);
							break;
						}
					}
					// Reached when at least one payload type is missing; employee data alone means
					// an update of an existing employee.
					employeeData = rq.GetData<EmployeeData>();
					if (employeeData != null)
					{
						var employeeDB = new EmployeesDB();
						employeeData = employeeDB.UpdateEmployeeData(sesion, employeeData);
						rfd.AddAnswer(employeeData);
						break;
					}
					// Only login data is present: the new username is checked for clashes, the old
					// password is checked, and then the credentials are stored.
					employeeUserPasswordData = rq.GetData<EmployeeUserPasswordData>();
					if (employeeUserPasswordData != null)
					{
						var employeeDB = new EmployeesDB();
						var employee = employeeDB.GetEmployeeById(sesion, employeeUserPasswordData.Id);
						// The uniqueness check runs only when the username changes, so keeping the
						// current name does not conflict with itself.
						if (string.Compare(employee?.Username, employeeUserPasswordData.Username) != 0)
						{
							if (employeeDB.ExitingName(sesion, employeeUserPasswordData.Username))
							{
								rfd.AddAnswer(HttpStatusCode.Conflict, $"Podana nazwa {employeeUserPasswordData.Username} jest już używana. Wpisz inną.");
								break;
							}
						}
						// The old-password check runs only when an old hash is sent.
						if (employeeUserPasswordData.OldPasswordHash != null && !employeeDB.CheckEmployeeIsAuthorize(sesion, employee.Username, employeeUserPasswordData.OldPasswordHash))
						{
							rfd.AddAnswer(HttpStatusCode.Unauthorized, $"Podane stare hasło jest nieprawidłowe.\nWpisz prawidłowe hasło i spróbuj ponownie.");
							break;
						}
						employeeDB.UpdateEmployeePasswordData(sesion, employeeUserPasswordData.Id, employeeUserPasswordData.Username, employeeUserPasswordData.NewPasswordHash);
						// Answers with the employee as loaded before the password update.
						rfd.AddAnswer(employee);
					}
					break;
				default:
					throw new ArgumentException($"Brak obsługi argumentu w profilu pracownika.");
			}
		}

		/// <summary>
		/// Requires a PUT with non-empty Id, DocumentType and CertificateNumber, where Id parses as
		/// a long. For example, Id "12" gives 12, while "abc" throws and becomes a 400 with a
		/// rollback.
		/// </summary>
		private void UpdateCertificate(ISession session)
		{


			string userId = rq.GetArgument<string>("Id");
			string certificateType = rq.GetArgument<string>("DocumentType");
			string certificateNumber = rq.GetArgument<string>("CertificateNumber");
			long employeeId;
			if(!string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(certificateType) && !string.IsNullOrEmpty(certificateNumber) && 
				rq.RequestType == RequestQueryType.PUT && long.TryParse(userId, out employeeId)) {
				var employeeDB = new EmployeesDB();
				employeeDB.AddEmployeeCertificate(session, employeeId, certificateType, certificateNumber);
                rfd.AddAnswer(HttpStatusCode.OK);
			}
			else
			{
				throw new ArgumentException($"Brak wszystkich danych do aktualizacji certyfikatu.");

			}
		}

		private void List(ISession session)
		{
			if (rq.RequestType == RequestQueryType.GET)
			{
				var employeeDB = new EmployeesDB();
				bool? hidden = null;
				// Hidden stays null when the argument is absent, and that null is passed on to
				// GetEmployees.
				if(rq.HasArgument("Hidden")) hidden = rq.GetArgument<bool>("Hidden");
				var data = employeeDB.GetEmployees(session, hidden);
				rfd.AddAnswer(data);
			}
			else
			{
				rfd.AddAnswer(HttpStatusCode.BadRequest, $"Brak takiej obsługi dla listy użytkowników.");
			}
		}

		/// <summary>
		/// GET chooses between a paged search, one team by Id, a date-range query, or all teams.
		/// PUT saves one team; other request types add no answer.
		/// </summary>
		private void PathGroup(ISession session)
		{
			var employeeDB = new EmployeesDB();
			switch (rq.RequestType)
			{
				case RequestQueryType.GET:
					// Paging is used only when exactly four arguments are present. Missing count
					// and start default to 20 and 0.
					if(rq.CountArgument == 4)
					{
						var filter = rq.GetArgument<string>("filter");
						var count = rq.GetArgument<int>("count", 20);
						var start = rq.GetArgument<int>("start", 0);
						// expanded for already chosen employers
						var usedIds = new List<long>();
						if (rq.HasArgument("usedIds"))
							usedIds = rq.GetArgument<List<long>>("usedIds");

                        var data = BridaZa.Database.Schemas.NHibernates.Queries.CollectionsDB.GetList<Employee, EmployeeData>(session, start, count, filter, usedIds);
                        rfd.AddAnswer(data); //it has type : CollectionResolve<EmployeeData>
                        break;
					}
					if (rq.HasArgument("Id"))
					{
						var data = employeeDB.GetEmployeeTeamDBById(session, rq.GetArgument<int>("Id"));
						rfd.AddAnswer(data);
					}
					else if (rq.Paths.Count > 0 && rq.Paths[0] == "DATES")
					{
						OptionForTeam(session);
					}	
					else
					{
						var list = employeeDB.GetEmployeeTeams(session);
						var data = new List<EmployeeTeamData>();
						// Each team entity is converted into its transfer form before it is
						// returned.
						foreach (var item in list)
						{
							var e = new EmployeeTeamData();
							e.FillToTransfer(item);
							data.Add(e);
						}
						rfd.AddAnswer(data);
					}
					break;
				case RequestQueryType.PUT:
					var item1 = rq.GetData<EmployeeTeamData>();
					if(item1 != null)
					{
						employeeDB.UpdateEmployeeTeamData(session, item1);
						rfd.AddAnswer(item1);
					}
					break;
			}
		}
		/// <summary>
		/// Consumes the next path segment and, for "DATES" on GET, returns the date ranges already
		/// used in a branch. An optional GroupId is passed to the query as well.
		/// </summary>
		private string OptionForTeam(ISession session)
		{
			var employeeDB = new EmployeesDB();
			string path = rq.GetAndRemoveFirstElementPath();
			switch (path)
			{
				case "DATES":
					if(rq.RequestType == RequestQueryType.GET)
					{

						long? id = null;
						if (rq.HasArgument("GroupId"))
						{
							id = rq.GetArgument<long>("GroupId");
						}
						// BranchId is always read, while GroupId stays null when it is not given.
						var branchId = rq.GetArgument<long>("BranchId");
						var indexesRange = employeeDB.GetEmployeeTeamUsedRangeDateByBranchId(session, branchId, id);
						rfd.AddAnswer(indexesRange);
					}
					break;
			}

			return path;
		}
		/// <summary>
		/// Accepts no further path segments; a remaining segment causes a 400.
		/// </summary>
		public void PathMember(ISession session)
		{

			if (!string.IsNullOrEmpty(rq.GetAndRemoveFirstElementPath()))
            {
                throw new ArgumentException();
            }
            switch (rq.RequestType)
            {
                // Under the constructor a non-GET request already has a transaction, so this one
                // is null and the outer commit applies.
                case RequestQueryType.PUT: { using var transAddMembers = session.GetCurrentTransaction() == null ? session.BeginTransaction() : null;
                        var gId = rq.GetArgument<int>("Id");
                        var members = rq.GetArgument<IObjectFinderElement>("members");
                        rfd.AddAnswer(EmployeesDB.AddMemberForEmployee(session, gId, members)); transAddMembers?.Commit();
                        break;
                    }
                case RequestQueryType.DELETE: { using var transDelMemers = session.GetCurrentTransaction() == null ? session.BeginTransaction() : null;
                        var gId = rq.GetArgument<int>("Id");
                        var members = rq.GetArgument<IObjectFinderElement>("members");
                        rfd.AddAnswer(EmployeesDB.RemoveMemberForEmployee
                            (session, gId, members));
                        transDelMemers?.Commit(); break;
                    }
                // GET gets no transaction from the constructor, so this branch always begins and
                // commits its own.
                case RequestQueryType.GET: { using var transGetMember = session.BeginTransaction(); var employeeId = rq.GetArgument<int>("Id");
                        rfd.AddAnswer(EmployeesDB.GetMembersForEmployee(session, employeeId));
                        transGetMember.Commit(); break; }
            }

        }
		
}
}
