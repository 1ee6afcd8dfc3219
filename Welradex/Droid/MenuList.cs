/*
 * Builds the header drop-down menus that the app's screens share. InitializeMenuList chooses
 * between the guest menu and the user menu. Each menu variant attaches a Click handler to the
 * given button. On each tap the handler inflates a popup menu and maps each item's Order value to
 * a screen to start; in the user menu, Order 8 logs out instead. The context passed in is captured
 * by the handlers and used to start every target activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using ApplicationInfo = Android.Content.PM.ApplicationInfo;
using ParseUser = Parse.ParseUser;



namespace Welradex.Droid
{
    public class MenuList
    {
        /// <summary>
        /// The local store of the signed-in user, read only by InitializeMenuList.
        /// </summary>
        UserCoreData ucd = new UserCoreData();
        
        public void InitializeMenuList(Android.Content.Context context, Button menuList)
        {
            Users user = new Users();
            try
            {
                // A lookup that returns null keeps the new Users object, and a lookup that throws
                // is ignored the same way.
                user = ucd.getCoreUser() ?? user;
            }
            catch (Exception)
            {
            }
            try
            {
                ParseUser currentUser = ParseUser.CurrentUser;
                // The user menu needs both a Parse session and a locally stored user with an
                // objectId; if either one is missing, the guest menu is used.
                if (currentUser != null && !string.IsNullOrEmpty(user.objectId))
                {
                    InitializeUserMenuList(context, menuList);
                }
                else
                {
                    InitializeGuestMenuList(context, menuList);                }
            }
            catch (Exception e)
            {
                // Errors are only written to the console and are not shown to the user.
                System.Console.WriteLine(e.Message);
            }
            
        }

        public void InitializeGuestMenuList(Android.Content.Context context, Button menuList)
        {
            
            // Each call adds another handler, so a button set up twice would open two popups per
            // tap. A new PopupMenu is built on every tap.
            menuList.Click += (s, arg) =>
            {
                PopupMenu popup = new PopupMenu(context, menuList);
                popup.Inflate(Resource.Menu.guest_menu);
                
                popup.MenuItemClick += (s1, arg1) =>
                {
                    // Items are matched by their Order in the menu resource, not by their id; an
                    // Order outside 1 to 4 starts nothing.
                    if (arg1.Item.Order == 1)
                    {
                        Intent intent = new Intent(context, typeof(StartActivity));
                        context.StartActivity(intent);
                    }else if (arg1.Item.Order == 2)
                    {
                        Intent intent = new Intent(context, typeof(QuickSearchActivity));
                        context.StartActivity(intent);
                    }else if(arg1.Item.Order == 3)
                    {
                        Intent intent = new Intent(context, typeof(MyRequestsActivity));
                        context.StartActivity(intent);
                    }else if (arg1.Item.Order == 4)
                    {
                        Intent intent = new Intent(context, typeof(AboutUsActivity));
                        context.StartActivity(intent);
                    }
                };
                popup.Show();
            };
        }

        public void InitializeUserMenuList(Android.Content.Context context, Button menuList)
        {
            
            menuList.Click += (s, arg) =>
            {
                PopupMenu popup = new PopupMenu(context, menuList);
                popup.Inflate(Resource.Menu.user_menu);
                
                popup.MenuItemClick += (s1, arg1) =>
                {
                    // Orders 1 to 7 open screens and Order 8 logs out; any other Order does
                    // nothing.
                    if (arg1.Item.Order == 1)
                    {
                        Intent intent = new Intent(context, typeof(UserHomeActivity));
                        context.StartActivity(intent);
                    }else if (arg1.Item.Order == 2)
                    {
                        Intent intent = new Intent(context, typeof(RequestsTypeActivity));
                        context.StartActivity(intent);
                    }
                    else if (arg1.Item.Order == 3)
                    {
                        Intent intent = new Intent(context, typeof(MyRequestsActivity));
                        context.StartActivity(intent);
                    }
                    else if (arg1.Item.Order == 4)
                    {
                        Intent intent = new Intent(context, typeof(MyInfoActivity));
                        context.StartActivity(intent);
                    } else if (arg1.Item.Order == 5)
                    {
                        Intent intent = new Intent(context, typeof(SeachTypeActivity));
                        context.StartActivity(intent);
                    }else if(arg1.Item.Order == 6)
                    {
                        Intent intent = new Intent(context, typeof(createTripTypeActivity));
                        context.StartActivity(intent);
                    }else if (arg1.Item.Order == 7)
                    {
                        Intent intent = new Intent(context, typeof(UserAboutUsActivity));
                        context.StartActivity(intent);
                    }else if (arg1.Item.Order == 8)
                    {
                        Logout l = new Logout();
                        l.logMeOut(context);
                    }

                };
                popup.Show();
            };
        }
    }
}
