/*
 * Answers a request for one lookup list. The constructor takes the first path element, opens an
 * NHibernate session and transaction, and uses that element to pick one of six loaders. Each
 * loader asks DictionariesDB for entities, copies each entity into a new transfer object of the
 * matching type through FillToTransfer, and adds the whole list as the answer on the shared
 * RequestQueryAndTransferAnswer. An unknown element, or any exception thrown while loading,
 * becomes a 500 answer carrying the exception message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using BridaZa.Database.Schemas.NHibernates.Queries;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Stuff.Providers.Database;
using NHibernate;

namespace BridaZa.Database.Requests.Paths
{
    public class PathDictionary
    {
        /// <summary>
        /// rfd carries the session factory and collects the answers; rq is the query read from it.
        /// </summary>
        private RequestQueryAndTransferAnswer rfd;
        private IRequestQuery rq;
        public PathDictionary(RequestQueryAndTransferAnswer queryAndAnswer)
        {
            rfd = queryAndAnswer;
            rq = queryAndAnswer.RequestQuery;
            // The first path element chooses the list, so "DictionaryRoomData" runs GetAllRooms;
            // the match is exact and case-sensitive.
            string key = rq.GetAndRemoveFirstElementPath();
            using var session = rfd.SessionFactory.OpenSession();
            using var tx = session.BeginTransaction();
            // With FlushMode.Commit, NHibernate writes pending changes only when the transaction
            // commits, not before each query.
            session.FlushMode = FlushMode.Commit;
            try
            {
                switch (key)
                {
                    case "DictionaryBranchData":
                        GetAllBranch(session);
                        break;
                    case "DictionaryEmployeeTeamData":
                        GetAllEmployeeTeam(session);
                        break;
                    case "DictionaryRoomData":
                        GetAllRooms(session);
                        break;
                    case "DictionaryAgeGroupData":
                        GetAllAges(session);
                        break;
                    case "DictionaryJobTitleData":
                        GetAllProfession(session);
                        break;
                    case "DictionarySpecialistData":
                        GetAllSpecialistGroups(session);
                        break;
                    default:
                        // The key is thrown rather than answered here so the catch block below
                        // turns it into the same 500 answer as a failed query.
                        throw new Exception("PathDictionary: Nie znaleziono " + key);
                }
            }
            catch (Exception ex)
            {
                rfd.AddAnswer(HttpStatusCode.InternalServerError, ex.Message);
            }
            finally
            {
                // Commit runs after success and after failure alike; the using declarations then
                // dispose the transaction and the session when the constructor returns.
                tx?.Commit();
            }
        }
        /// <summary>
        /// Every loader follows the same steps: query, map each entity into a fresh transfer
        /// object, then answer with the list. An empty query result gives an empty list as the
        /// answer, not an error.
        /// </summary>
        void GetAllEmployeeTeam(ISession session)
        {
            var dbq = new DictionariesDB();
            var list = new List<DictionaryEmployeeTeamData>();
            foreach (var entity in dbq.GetDictionaryEmployeeTeam(session, false))
            {
                DictionaryEmployeeTeamData transfer = new DictionaryEmployeeTeamData();
                transfer.FillToTransfer(entity);
                list.Add(transfer);
            }
            rfd.AddAnswer(list);
        }
        void GetAllAges(ISession session)
        {
            var dbq = new DictionariesDB();
            var list = new List<DictionaryAgeGroupData>();
            foreach (var entity in dbq.GetDictionaryAgeGroups(session))
            {
                DictionaryAgeGroupData transfer = new DictionaryAgeGroupData();
                transfer.FillToTransfer(entity);
                list.Add(transfer);
            }
            rfd.AddAnswer(list);
        }
        void GetAllProfession(ISession session)
        {
            var dbq = new DictionariesDB();
            var list = new List<DictionaryJobTitleData>();
            foreach (var entity in dbq.GetDictionaryProfessions(session))
            {
                DictionaryJobTitleData transfer = new DictionaryJobTitleData();
                transfer.FillToTransfer(entity);
                list.Add(transfer);
            }
            rfd.AddAnswer(list);
        }
        void GetAllSpecialistGroups(ISession session)
        {
            var dbq = new DictionariesDB();
            var list = new List<DictionarySpecialistData>();
            foreach (var entity in dbq.GetDictionarySpecialistGroups(session, false))
            {
                DictionarySpecialistData transfer = new DictionarySpecialistData();
                transfer.FillToTransfer(entity);
                list.Add(transfer);
            }
            rfd.AddAnswer(list);
        }
        void GetAllBranch(ISession session)
        {
            var dbq = new DictionariesDB();
            var list = new List<DictionaryBranchData>();
            // The false argument is passed as it stands; its meaning is defined by DictionariesDB.
            foreach (var entity in dbq.GetDictionaryBranchAllAccess(session, false))
            {
                DictionaryBranchData transfer = new DictionaryBranchData();
                transfer.FillToTransfer(entity);
                list.Add(transfer);
            }
            rfd.AddAnswer(list);
        }
        void GetAllRooms(ISession session)
        {
            var dbq = new DictionariesDB();
            var list = new List<DictionaryRoomData>();
            foreach (var entity in dbq.GetDictionaryAllRooms(session, false))
            {
                DictionaryRoomData transfer = new DictionaryRoomData();
                transfer.FillToTransfer(entity);
                list.Add(transfer);
            }
            rfd.AddAnswer(list);
        }
    }
}
