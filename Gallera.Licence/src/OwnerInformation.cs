/*
 * Holds the six owner fields of a key registration and copies them to and from a
 * UKeyInfo.UserInfo, one field at a time and in either direction, with no checks or changes to the
 * values.
 */
using UKeyInfo;

namespace Gallera.Licence
{
    public class OwnerInformation
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Company { get; set; }
        public string Position { get; set; }
        public string Direction { get; set; }
        public string ExtraInfo { get; set; }

        /// <summary>
        /// Overwrites all six properties from userInfo and returns this instance, which lets
        /// FromUserInfoS chain it on a new object. A null userInfo throws NullReferenceException
        /// before any property changes.
        /// </summary>
        public OwnerInformation FromUserInfo(UserInfo userInfo)
        {
            UserId = userInfo.UserID;
            UserName = userInfo.UserName;
            Company = userInfo.Company;
            Position = userInfo.Position;
            Direction = userInfo.Direction;
            ExtraInfo = userInfo.ExtraInfo;
            return this;
        }

        public static OwnerInformation FromUserInfoS(UserInfo userInfo)
        {
            return new OwnerInformation().FromUserInfo(userInfo);
        }

        /// <summary>
        /// Builds a new UserInfo each call; properties that are null here stay null there.
        /// </summary>
        public UserInfo ToUserInfo()
        {
            var userInfo = new UserInfo();
            userInfo.UserID = UserId;
            userInfo.UserName = UserName;
            userInfo.Company = Company;
            userInfo.Position = Position;
            userInfo.Direction = Direction;
            userInfo.ExtraInfo = ExtraInfo;
            return userInfo;
        }
    }
}
