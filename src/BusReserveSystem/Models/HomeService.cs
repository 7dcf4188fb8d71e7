/*
 * Handles member registration, login and fare lookups, each through a short-lived context. Check
 * and addMember both treat CNIC as the key that identifies a member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BusReserveSystem.Models;
namespace BusReserveSystem.Models
{
    public class HomeService:IHome
    {
        public Boolean Check(string CNIC)
        {
            using (var ctx = new Database1Entities7())
            {
                // SingleOrDefault throws if two members share a CNIC, and Check returns true only
                // when no member has it yet.
                Member m=ctx.Members.SingleOrDefault(x=>x.CNIC==CNIC);
                if(m==null)
                return true;
                else
                return false;


            }
        }
        public List<StandardFare> getAll()
        {
            using (var ctx = new Database1Entities7())
            {
                return ctx.StandardFares.ToList();
            }
        }
        public List<Member> login(String cnic, String pwd)
        {
            using (var ctx = new Database1Entities7())
            {

                // The first ToList runs the CNIC query in SQL, and the password check then runs in
                // memory because HasPassword is C# code that cannot be translated.
                var list = ctx.Members.Where(x=>x.CNIC==cnic).ToList().Where(x=>x.HasPassword(pwd)).ToList();
                 
                return list;
            }
        }
        public void addMember(Member m)
        {
            using (var ctx = new Database1Entities7())
            {
                var list = ctx.Members.Where(x => x.CNIC == m.CNIC ).ToList();
                // A duplicate CNIC is skipped silently, and the caller gets no signal that nothing
                // was added.
                if (list.Count == 0 )
                {
                    ctx.Members.Add(m);
                    ctx.SaveChanges();
                }
            }
        }
        public List<StandardFare> searchBus(string Dest, string source)
        {
            using (var ctx = new Database1Entities7())
            {
                return ctx.StandardFares.Where(x => (x.Destination == Dest && x.Source == source)).ToList();
            }
        }
    }
}
