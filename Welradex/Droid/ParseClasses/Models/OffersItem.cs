/*
 * Maps objects of the Parse class ItemRequestOffers to and from plain OffersItem values. Reads
 * block on FindAsync or GetAsync through .Result and pass the results through bindOffersData or
 * bindSingleOffer. Writes copy the five stored fields onto a ParseObject and spin until SaveAsync
 * or DeleteAsync completes. Every method therefore blocks its calling thread, which is why the
 * item requests screen calls addItemOffer from a background task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using Welradex;

namespace Welradex.Droid.ParseClasses.Models
{
    public class OffersItem
    {
        /// <summary>
        /// Not read or written by any of the Parse mappings here; objectId is what identifies a
        /// stored offer.
        /// </summary>
        public int id;
        public string objectId;
        public string driverId;
        public string itemId;
        public int price;
        public string comments;
        public bool isApproved;

        /// <summary>
        /// Empty strings, price 0 and not approved are also what bindSingleOffer returns for a null
        /// ParseObject.
        /// </summary>
        public OffersItem()
        {
            this.objectId = "";
            this.driverId = "";
            this.itemId = "";
            this.price = 0;
            this.comments = "";
            this.isApproved = false;
        }

        public List<OffersItem> getAllItems()
        {
            List<OffersItem> mOffers = new List<OffersItem>();
            ParseQuery<ParseObject> getItemsOffers = ParseObject.GetQuery("ItemRequestOffers");
            IEnumerable<ParseObject> listOfItemsOffers = getItemsOffers.FindAsync().Result;
            mOffers = bindOffersData(listOfItemsOffers);

            return mOffers;
        }

        /// <summary>
        /// Creates a new object, so each call adds another offer; the argument's objectId and id
        /// are not used. The empty loop waits for the save, and the result is true when the task
        /// completed without fault.
        /// </summary>
        public bool addItemOffer(OffersItem itemOffer)
        {
            ParseObject soOffer = new ParseObject("ItemRequestOffers");
            soOffer["driverId"] = itemOffer.driverId;
            soOffer["itemId"] = itemOffer.itemId;
            soOffer["price"] = itemOffer.price;
            soOffer["comments"] = itemOffer.comments;
            soOffer["isApproved"] = itemOffer.isApproved;

            Task taskSaveAsync = soOffer.SaveAsync();
            do
            {
            } while (!taskSaveAsync.IsCompleted);

            return !taskSaveAsync.IsFaulted;
        }

        public List<OffersItem> getOffersForItem(string itemId)
        {
            List<OffersItem> mOffers = new List<OffersItem>();
            // Offers are matched on the exact itemId string.
            ParseQuery<ParseObject> getItemsOffers = ParseObject.GetQuery("ItemRequestOffers").WhereEqualTo("itemId", itemId);
            IEnumerable<ParseObject> listOfItemsOffers = getItemsOffers.FindAsync().Result;
            mOffers = bindOffersData(listOfItemsOffers);

            return mOffers;
        }

        public OffersItem getOfferById(string offerId)
        {
            OffersItem myOffer = new OffersItem();
            ParseQuery<ParseObject> getOffer = ParseObject.GetQuery("ItemRequestOffers");
            ParseObject objOffer = getOffer.GetAsync(offerId).Result;
            // A null result leaves the default offer, with an empty objectId.
            if (objOffer != null)
            {
                myOffer = bindSingleOffer(objOffer);
            }

            return myOffer;
        }

        /// <summary>
        /// Fetches by newOffer.objectId, so that value must come from a loaded offer. All five
        /// fields are overwritten, not only the changed ones.
        /// </summary>
        public bool editOffer(OffersItem newOffer)
        {
            ParseQuery<ParseObject> getOffer = ParseObject.GetQuery("ItemRequestOffers");
            ParseObject soOffer = getOffer.GetAsync(newOffer.objectId).Result;
            soOffer["driverId"] = newOffer.driverId;
            soOffer["itemId"] = newOffer.itemId;
            soOffer["price"] = newOffer.price;
            soOffer["comments"] = newOffer.comments;
            soOffer["isApproved"] = newOffer.isApproved;

            Task taskSaveAsync = soOffer.SaveAsync();
            do
            {
            } while (!taskSaveAsync.IsCompleted);
            return !taskSaveAsync.IsFaulted;
        }

        public bool deleteOffer(string offerId)
        {
            ParseQuery<ParseObject> getOffer = ParseObject.GetQuery("ItemRequestOffers");
            ParseObject soOffer = getOffer.GetAsync(offerId).Result;
            var deleteSync = soOffer.DeleteAsync();
            while (!deleteSync.IsCompleted) { }
            return !deleteSync.IsFaulted;
        }

        /// <summary>
        /// A null sequence gives an empty list; the order follows the query result.
        /// </summary>
        private List<OffersItem> bindOffersData(IEnumerable<ParseObject> IeParseObjects)
        {
            List<OffersItem> mData = new List<OffersItem>();

            if (IeParseObjects != null)
            {
                foreach (var P_Data in IeParseObjects)
                {
                    mData.Add(bindSingleOffer(P_Data));
                }
            }
            return mData;
        }

        private OffersItem bindSingleOffer(ParseObject One_P_Object)
        {
            OffersItem mData = new OffersItem();

            if (One_P_Object != null)
            {
                mData.objectId = One_P_Object.ObjectId;
                mData.driverId = One_P_Object.Get<string>("driverId");
                mData.itemId = One_P_Object.Get<string>("itemId");
                // price is read as int, matching the int written by addItemOffer and editOffer.
                mData.price = One_P_Object.Get<int>("price");
                mData.comments = One_P_Object.Get<string>("comments");
                mData.isApproved = One_P_Object.Get<bool>("isApproved");
            }           

            return mData;
        }

    }
}
