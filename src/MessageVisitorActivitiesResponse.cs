/*
 * Turns the activities JSON into a profile and its rooms when LegoAPI.IsSuccesfullyLoaded accepts
 * the data. Otherwise profile stays null and rooms stays empty.
 */
using System.Collections.Generic;
using LitJson;

public class MessageVisitorActivitiesResponse : IMessageResponse
{
		private JsonData data;

		private bool success;

		public LegoProfile profile;

		public List<LegoRoomData> rooms = new List<LegoRoomData>();

		public MessageVisitorActivitiesResponse(JsonData data, string pinOrder, string pinVisitor, string pinBrick)
		{
				this.data = data;

				success = LegoAPI.IsSuccesfullyLoaded(data);

				if (success)
				{
						// The visitor's name and update time are read from the top-level object.
						profile = new LegoProfile((string)data["VisitorName"], pinOrder, pinVisitor, pinBrick, UnityUtilities.ParseTime((string)data["VisitorUpdatedDateTime"]));
						rooms = LegoAPI.ParseExperienceJson(profile, data["Results"]);
				}
		}

		public bool IsSuccessful()
		{
				return success;
		}
}
