/*
 * Reads a visitor's ID, update time, data expiry time and name from an all-activities reply that
 * LegoAPI.IsSuccesfullyLoaded accepts. It then builds a profile whose room data comes from the
 * same reply. When the reply is not accepted, every field keeps its default and profile stays
 * null.
 */
using System;
using LitJson;

public class MessageVisitorAllActivitiesResponse : IMessageResponse
{
		private JsonData data;

		private bool success;

		public string visitorID;

		public DateTime updateTime;

		public DateTime expireTime;

		public LegoProfile profile;

		public MessageVisitorAllActivitiesResponse(JsonData data, string pinOrder, string pinVisitor, string pinBrick)
		{
				this.data = data;

				success = LegoAPI.IsSuccesfullyLoaded(data);

				if (success)
				{
						visitorID = (string)data["VisitorId"];
						updateTime = UnityUtilities.ParseTime((string)data["VisitorUpdatedDateTime"]);
						expireTime = UnityUtilities.ParseTime((string)data["DataExpiresAt"]);

						// The profile gets the same update time that was parsed just above.
						profile = new LegoProfile((string)data["VisitorName"], pinOrder, pinVisitor, pinBrick, updateTime);
						// Rooms are parsed from the Results node.
						profile.roomData = LegoAPI.ParseExperienceJson(profile, data["Results"]);
				}
		}

		public bool IsSuccessful()
		{
				return success;
		}
}
