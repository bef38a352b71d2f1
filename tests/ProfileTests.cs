/*
 * Checks a freshly signed-in guest's profile popup against the running back end. GuestOnMenuTest
 * signs in during construction. ProfileTests then opens the popup and waits until the country rows
 * and avatars have loaded, so every test starts on a filled popup. Each change is checked three
 * ways: the reply message, the PlayerPrefs copy, and the record the back end returns through
 * Saved. The refused-name test shows that a rejected save changes neither PlayerPrefs nor the
 * stored record.
 */
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A guest signed in with a location, on the Menu.</summary>
    public abstract class GuestOnMenuTest : OnlineTest
    {
        protected GuestOnMenuTest() { SignInAsGuest(); }

        /// <summary>The message popup's text, once the back end's reply has shown it.</summary>
        protected string Reply()
        {
            // Waits up to 120 game seconds for the popup. On timeout, the screen dump becomes the
            // failure message.
            Assert.True(Host.RunUntil(() => Message() != null, 120), Host.Show());
            return Message();
        }
    }

    /// <summary>The profile popup of a guest: country rows, name and picture, saved on the back end and in PlayerPrefs.</summary>
    public class ProfileTests : GuestOnMenuTest
    {
        public ProfileTests()
        {
            Do("click ButtonProfile");
            Assert.True(Host.RunUntil(() => Find("Jordan") != null && Find("Avatar3") != null, 120), Host.Show());
        }

        /// <summary>
        /// Asks the user-details endpoint directly with the stored USER_ID and reads the field from
        /// the first entry of data. The assertion therefore sees the server's copy, not the game's
        /// prefs. Both calls block on Result.
        /// </summary>
        static string Saved(string field)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["userId"] = PlayerPrefs.GetString("USER_ID") });
            string json = new HttpClient().PostAsync(Constants.USER_DETAILS_URL, form).Result.Content.ReadAsStringAsync().Result;
            return System.Text.Json.JsonDocument.Parse(json).RootElement.GetProperty("data")[0].GetProperty(field).GetString();
        }

        [Fact]
        public void TheGuestChangesCountryNameAndPicture()
        {
            Assert.Contains("UserNameEditProfile: input \"Guest", Host.Show());
            Do("click United Kingdom");
            // Picking United Kingdom leaves Confirm disabled, while picking Jordan enables it.
            // After the update it shows disabled again.
            Assert.Equal("EditConfirmButton is not interactable", Host.Execute("click EditConfirmButton"));
            Do("click Jordan");
            Do("click EditConfirmButton");
            Assert.Equal("Country updated", Reply());
            Assert.Equal("Jordan", PlayerPrefs.GetString("COUNTRY_NAME"));
            Assert.Equal("Jordan", Saved("countryName"));
            Assert.Contains("[EditConfirmButton] \"Confirm\" (disabled)", Host.Show());
            Do("click ButtonOk");

            Do("type UserNameEditProfile Ann");
            Do("click Avatar3");
            Do("click ButtonSaveProfile");
            Assert.Equal("Profile updated", Reply());
            Assert.Equal("Ann", PlayerPrefs.GetString("USER_NAME"));
            Assert.EndsWith("avatar3.png", PlayerPrefs.GetString("PHOTO"));
            Assert.Equal("Ann", Saved("userName"));
            Assert.Equal(PlayerPrefs.GetString("PHOTO"), Saved("photo"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ANameTheBackEndRefusesLeavesTheSavedProfile()
        {
            string name = PlayerPrefs.GetString("USER_NAME");
            // Sixteen letters, one more than the limit the reply names.
            Do("type UserNameEditProfile Abcdefghijklmnop");
            Do("click Avatar2");
            Do("click ButtonSaveProfile");
            Assert.Equal("User name can have at most 15 characters", Reply());
            Assert.Equal(name, PlayerPrefs.GetString("USER_NAME"));
            // Avatar2 was clicked, yet the picture stays avatar1.png, so the refused save left the
            // picture alone as well.
            Assert.EndsWith("avatar1.png", PlayerPrefs.GetString("PHOTO"));
            Assert.Equal(name, Saved("userName"));
        }
    }
}
