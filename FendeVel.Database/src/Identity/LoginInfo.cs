/*
 * Lets the generic LoginInfo be used for User without giving type arguments.
 */
using System.Data.Entity;

namespace FendeVel.Database.Identity
{
  using Domain.Identity;
  using Utilities.Identity;

  public class LoginInfo : LoginInfo<User>
  {
    public LoginInfo()
    {
    }
  }
}
