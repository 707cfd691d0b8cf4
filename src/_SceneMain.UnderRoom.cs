/*
 * Runs the temple's underground floors through a page-and-slot scheme. SetUnderRoom maps the
 * current FloorStance page onto three floor slots and calls UnderFloorSet once per slot.
 * UnderFloorSet returns 1 for each floor at or below Floor_Max, and the sum is stored in
 * iActivate_number. The expansion coroutine later reads that count to pick which locked slot to
 * animate open. UnderFloorSet reads cat pairs from TempleRoom.iUserCatID and binds them to scene
 * cats and follow UI. Nested sort units and comparers order cat slots by two keys.
 */
using UnityEngine;
using System.Collections;

// The temple's underground floors: their expansion, cats and storage bar; and the cat list's sort units.
public partial class _SceneMain : MonoBehaviour {
	
	public delegate void TapjoyCallbackFunction();
	
	public delegate void VoidCallbackFunction();

    // 던전 오픈 팝업 클릭
    private void Invoke_btn_expansion_under(GameObject kGo)
    {
		// While bPopup is set, taps on the expand button are ignored, so a second expansion cannot
		// start over a running one.
		if(bPopup == true)
		{
			return;
		}
		
		// Expansion_direction_under is passed as the confirm callback, so the animation only
		// starts if the player accepts the popup.
		SetExpandPop(Expansion_direction_under);			
    }

    // 지하사냥터 확장
    private void Expansion_direction_under()
    {
        StartCoroutine(Coroutine_Expansion_under());
    }

    IEnumerator Coroutine_Expansion_under()
    {
		// iActivate_number is read after this first wait, not when the popup is confirmed. For
		// example, 2 unlocked floors on this page selects slot 03.
		yield return kWait_05sec;
		
		// Values 0 to 2 select slots 01 to 03. Any other value animates and hides nothing, but the
		// coroutine still clears bPopup and refreshes.
		if(iActivate_number == 0)
		{
			expansion_ani_floor_01_under.Play("expansion_open");
		}
		else if(iActivate_number == 1)
		{
			expansion_ani_floor_02_under.Play("expansion_open");
		}
		else if(iActivate_number == 2)
		{
			expansion_ani_floor_03_under.Play("expansion_open");
		}

		yield return kWait_05sec;		
		yield return kWait_05sec;		
		yield return kWait_05sec;		
		yield return kWait_05sec;		

		// The expansion cover is hidden only after four further waits, so the open animation plays
		// before the cover disappears.
		if(iActivate_number == 0)
		{
			under_bg_floor_expansion_01.SetActive(false);
		}
		else if(iActivate_number == 1)
		{
			under_bg_floor_expansion_02.SetActive(false);
		}
		else if(iActivate_number == 2)
		{
			under_bg_floor_expansion_03.SetActive(false);
		}
								
		yield return kWait_05sec;		
		yield return kWait_05sec;		
		yield return kWait_05sec;		
		yield return kWait_05sec;		

		// bPopup is cleared at the end so the expand button works again before the room is
		// rebuilt.
		bPopup = false;
					
		InserRoomRefresh();
    }
	
	GameObject FindUnderExpansionBtn(GameObject kGo)
	{
		// Transform.FindChild returns null when no child is named "expansion", so this line throws
		// if the child is missing.
		return kGo.transform.FindChild("expansion").gameObject;
	}

    // ----------------------------------------------------------------------
    // 지하사냥터 예약 정보
    // ----------------------------------------------------------------------
    public void SetUnderRoom()
    {
		print("SetUnderRoom");
				
		// The reset is required because each UnderFloorSet result is added to this counter.
		iActivate_number = 0;

		// Page 1 holds floors 1 to 3, page 2 holds floors 4 to 6, and page 3 holds floors 7 to 9.
		// Page 3 leaves both background objects as they were. Any other FloorStance value binds no
		// floors and keeps the count at 0.
		if (FloorStance == 1)
        {
			iActivate_number += UnderFloorSet(1, under_floor_01);
			iActivate_number += UnderFloorSet(2, under_floor_02);
			iActivate_number += UnderFloorSet(3, under_floor_03);

			bg_under_01.SetActive(true);
			bg_under_02.SetActive(false);
        }
		else if (FloorStance == 2)
        {
			iActivate_number += UnderFloorSet(4, under_floor_01);
			iActivate_number += UnderFloorSet(5, under_floor_02);
			iActivate_number += UnderFloorSet(6, under_floor_03);
			
			bg_under_01.SetActive(false);
			bg_under_02.SetActive(true);
        }
		else if(FloorStance == 3)
        {
			iActivate_number += UnderFloorSet(7, under_floor_01);
			iActivate_number += UnderFloorSet(8, under_floor_02);
			iActivate_number += UnderFloorSet(9, under_floor_03);	
        }		
		
		SetUnderRoomEntry(iActivate_number);
			
		// Scroll mode is forced to 1 before the face grid is rebuilt with the current sort modes.
		iScrollMode = 1;

        SetFaceGrid(iScrollMode, iSortMode, iSortMode2);

		under_text_max.text = CGame.ConvertToString(TempleRoom.iAccumulated_Max);
    }
	
	// 층 정보 입력
	int UnderFloorSet(int _Floor, GameObject kGo)
    {
		// 층 입력
		CFloorObject kFloor = kGo.GetComponent<CFloorObject>();
		kFloor.SetFloor(_Floor);

        // 커플 이미지
        GameObject kParingObj = kGo.transform.FindChild("img_couple").gameObject;

		// 인연게이지 이펙트
        GameObject kFxMake = kGo.transform.FindChild("fx_make").gameObject;
		ParticleSystem kFxMakeParticle = kFxMake.transform.GetChild(0).GetComponent<ParticleSystem>();

		int iCalc = 0;    
        
		int iCatNumber = 0;   
        
		int iFxStance = 0;

        GameObject kCat_01 = null;         
		GameObject kCat_02 = null;
		
		CatSlot kCatSlot_01 = null;
		CatSlot kCatSlot_02 = null;		

		cCatController ccCatController_01 = null;
		cCatController ccCatController_02 = null;

		// iCatNumber picks which follow UI set the floor uses. Floors 1 to 6 map to 1, 2, 3, 1, 2,
		// 3. Floor 7 gives 3+1=4. Floors 8 and 9 have _Floor/4 of 2 and stay 0. Values 0 and 4
		// match none of the UI branches below.
		if (_Floor / 4 == 0)
		{
			iCatNumber = _Floor % 4;					
		}
		else if(_Floor / 4 == 1)
        {
			iCatNumber = (_Floor % 4) + 1;				
		}
		else if(_Floor / 4 == 2)
        {
		}
		
		// A locked floor disables only its follow counters, couple image, effect and label, then
		// returns 0. Its cat objects are left unchanged.
		if(_Floor > Floor_Max)
        {
			// Feel UI 
			if(iCatNumber == 1)
            {
                count_cat_follow_01.bActive = false;
                count_cat_follow_02.bActive = false;
            }
			else if(iCatNumber == 2)
            {
                count_cat_follow_03.bActive = false;
                count_cat_follow_04.bActive = false;
            }
			else if(iCatNumber == 3)
            {
                count_cat_follow_05.bActive = false;
                count_cat_follow_06.bActive = false;
            }
			
            kParingObj.SetActive(false);
			kFloor.text_floor.text = "";
			kFxMake.SetActive(false);
			
			return 0;
		}
		else
		{			
			kFloor.text_floor.text = _Floor.ToString();
		}

        // 2마리가 있으면...
        iCalc = _Floor * 2 - 2;
		
		// Left and right cats for the floor are stored at iUserCatID[iCalc] and
		// iUserCatID[iCalc+1]. Cat objects are chosen from iCalc. Floor 7 gives 12, and 12%12=0
		// picks Cat_01/02. Floor 4 gives 6, which no modulo test matches, so the exact test at 211
		// picks Cat_07/08.
		if(iCalc % 12 == 0)
        {
  			kCat_01 = Cat_01;
			kCat_02 = Cat_02;
		}
        if (iCalc % 12 == 2)
        {
  			kCat_01 = Cat_03;
			kCat_02 = Cat_04;
		}
        if (iCalc % 12 == 4)
        {
  			kCat_01 =  Cat_05;
			kCat_02 =  Cat_06;
		}
        if (iCalc == 6)
        {
  			kCat_01 =  Cat_07;
			kCat_02 =  Cat_08;
		}
        if (iCalc == 8)
        {
  			kCat_01 =  Cat_09;
			kCat_02 =  Cat_10;
		}
        if (iCalc == 10)
        {
  			kCat_01 =  Cat_11;
			kCat_02 =  Cat_12;
		}

		// An ID of 0 means the seat is empty, and the scene cat is hidden.
		if(TempleRoom.iUserCatID[iCalc] != 0)
        {
            if (kCat_01 == null)
            {
                print("kCat_01 == null");
            }
			kCat_01.SetActive(true);
			
			CCatObject ccCatObject_01 = kCat_01.GetComponent<CCatObject>();
			ccCatObject_01.SetCatSlot(kDef.FindCatSlot(TempleRoom.iUserCatID[iCalc]));
			kCatSlot_01 = ccCatObject_01.GetCatSlot();	
			
			ccCatController_01 = kCat_01.GetComponent<cCatController>();
			ccCatController_01.SetCatSlot(kCatSlot_01);
			ccCatController_01.SetDisPlayCat();
			ccCatController_01.AutoPlayWork();

            // The cat is moved only if its height differs from pos_cat. It is placed slightly left
            // and 0.2 back. The right cat sits right and 0.4 back, so the two do not overlap.
            if (kGo.transform.FindChild("pos_cat").position.y != kCat_01.transform.position.y)
            {
                kCat_01.transform.position = kGo.transform.FindChild("pos_cat").position + Vector3.left * 0.1f + Vector3.back * 0.2f;
                kCat_01.transform.localRotation = LookFoward;
            }
		
			// iFxStance counts the cats on this floor whose iCatStatus is not 3. It ranges from 0
			// to 2 and drives the effect choice below.
			if(kCatSlot_01.iCatStatus != 3)
            {
				iFxStance++;
			}	            
		}
		else
        {
			kCat_01.SetActive(false);
		}
		
		// 우측 캣
		if(TempleRoom.iUserCatID[iCalc + 1] != 0)
        {
            if (kCat_02 == null)
            {
                print("kCat_02 == null");
            }
			kCat_02.SetActive(true);
			
			CCatObject ccCatObject_02 = kCat_02.GetComponent<CCatObject>();
			ccCatObject_02.SetCatSlot(kDef.FindCatSlot(TempleRoom.iUserCatID[iCalc + 1]));
			kCatSlot_02 = ccCatObject_02.GetCatSlot();	
			
			ccCatController_02 = kCat_02.GetComponent<cCatController>();
			ccCatController_02.SetCatSlot(kCatSlot_02);
			ccCatController_02.SetDisPlayCat();
			ccCatController_02.AutoPlayWork();	

            if(kGo.transform.FindChild("pos_cat").position.y != kCat_02.transform.position.y)
            {
                kCat_02.transform.position = kGo.transform.FindChild("pos_cat").position + Vector3.right * 0.1f + Vector3.back * 0.4f;
                kCat_02.transform.localRotation = LookFoward;
            }
            
			if(kCatSlot_02.iCatStatus != 3)
            {
				iFxStance++;
			}	            
		}
		else
        {
			kCat_02.SetActive(false);
		}	
		
		// ui
		if(iCatNumber == 1)
        {
			if(ccCatController_01 != null)
            {
				count_cat_follow_01.SetResourceGet(kCatSlot_01);
				count_cat_follow_01.SetParent(ccCatController_01.transform);
				count_cat_follow_01.SetWorldCam(Camera_0);

				Feel_01.SetParent(ccCatController_01.transform);
				Feel_01.SetCatSlot(kCatSlot_01);

                ccCatController_01.SetAttrObj(Attr_01, Camera_0);
            }
			else
            {
				count_cat_follow_01.bActive = false;
			}
					
			if(ccCatController_02 != null)
            {
				count_cat_follow_02.SetResourceGet(kCatSlot_02);
				count_cat_follow_02.SetParent(ccCatController_02.transform);
				count_cat_follow_02.SetWorldCam(Camera_0);

				Feel_02.SetParent(ccCatController_02.transform);
				Feel_02.SetCatSlot(kCatSlot_02);

                ccCatController_02.SetAttrObj(Attr_02, Camera_0);
            }
			else
            {
				count_cat_follow_02.bActive = false;
			}
		}
		
		if(iCatNumber == 2)
        {
			if(ccCatController_01 != null)
            {
				count_cat_follow_03.SetResourceGet(kCatSlot_01);
				count_cat_follow_03.SetParent(ccCatController_01.transform);
				count_cat_follow_03.SetWorldCam(Camera_0);

				Feel_03.SetParent(ccCatController_01.transform);
				Feel_03.SetCatSlot(kCatSlot_01);

                ccCatController_01.SetAttrObj(Attr_03, Camera_0);
            }
			else
            {
				count_cat_follow_03.bActive = false;
			}
					
			if(ccCatController_02 != null)
            {
				count_cat_follow_04.SetResourceGet(kCatSlot_02);
				count_cat_follow_04.SetParent(ccCatController_02.transform);
				count_cat_follow_04.SetWorldCam(Camera_0);

				Feel_04.SetParent(ccCatController_02.transform);
				Feel_04.SetCatSlot(kCatSlot_02);

                ccCatController_02.SetAttrObj(Attr_04, Camera_0);
            }
			else
            {
				count_cat_follow_04.bActive = false;
			}
		}
		
		if(iCatNumber == 3)
        {
			if(ccCatController_01 != null)
            {
				count_cat_follow_05.SetResourceGet(kCatSlot_01);
				count_cat_follow_05.SetParent(ccCatController_01.transform);
				count_cat_follow_05.SetWorldCam(Camera_0);

				Feel_05.SetParent(ccCatController_01.transform);
				Feel_05.SetCatSlot(kCatSlot_01);

                ccCatController_01.SetAttrObj(Attr_05, Camera_0);
            }
			else
            {
				count_cat_follow_05.bActive = false;
			}
			
			if(ccCatController_02 != null)
            {
				count_cat_follow_06.SetResourceGet(kCatSlot_02);
				count_cat_follow_06.SetParent(ccCatController_02.transform);
				count_cat_follow_06.SetWorldCam(Camera_0);
				
				Feel_06.SetParent(ccCatController_02.transform);
				Feel_06.SetCatSlot(kCatSlot_02);

                ccCatController_02.SetAttrObj(Attr_06, Camera_0);                
            }
			else
            {
				count_cat_follow_06.bActive = false;
			}
		}
		
		// With no counted cats, both the couple image and the effect are hidden. With one, the
		// effect emits at rate 1.
		if(iFxStance == 0)
        {
			kParingObj.SetActive(false);
			kFxMake.SetActive(false);
		}
		else if(iFxStance == 1)
        {
			kParingObj.SetActive(false);
			kFxMake.SetActive(true);
			kFxMakeParticle.emissionRate = 1;
		}		
		else if(iFxStance == 2)
        {		
			// With two counted cats, only the left slot's iSameBuff is checked. If it is positive,
			// the couple image shows and the effect emits at rate 3; otherwise the rate is 2.
			if(kCatSlot_01.iSameBuff > 0)
            {
				kParingObj.SetActive(true);
				kFxMake.SetActive(true);
				kFxMakeParticle.emissionRate = 3;
			}
			else
            {
				kParingObj.SetActive(false);
				kFxMake.SetActive(true);
				kFxMakeParticle.emissionRate = 2;				
			}			
		}
		
		return 1;
	}
	
	void Update_under_bar()
	{	
		// Float division does not throw when iAccumulated_Max is 0. The value becomes NaN or
		// infinity instead.
		under_bar_storage.value = (float)TempleRoom.iAccumulatedGoods / (float)TempleRoom.iAccumulated_Max;		
		
		// The label is written only when the bar is exactly full. Other fill levels leave the text
		// as it was.
		if( under_bar_storage.value == 1 )
		{
			under_bar_text_count.text = "100%";		
		}
	}

	/// <summary>
	/// A sort unit that pairs a cat slot with two ulong keys, for use with
	/// AutoSortunitClassCompare_ulong.
	/// </summary>
	public class AutoSortunitClass_ulong
    {
		public ulong m_value{ get; set; }
		public ulong m_value2{ get; set; }

		public CatSlot m_Catslot{ get; set; }
	}

	public class AutoSortunitClassCompare_ulong : IComparer
    {
		public int Compare(object x, object y)
        {
			// The non-generic entry point casts both arguments, so any element of another type
			// throws InvalidCastException.
			return Compare((AutoSortunitClass_ulong)x, (AutoSortunitClass_ulong)y);
		}
		
		public int Compare(AutoSortunitClass_ulong x, AutoSortunitClass_ulong y)
        {
			// Arguments are swapped, so a larger m_value sorts first. Ties fall to m_value2, also
			// largest first. For example, (5,1) comes before (5,0), which comes before (3,9).
			int i = y.m_value.CompareTo(x.m_value);
			
			if (i == 0)
            {
				i = y.m_value2.CompareTo(x.m_value2);
			}

			return i;
		}
	}

	public class AutoSortunitClass
    {
		public int m_value{ get; set; }
		public int m_value2{ get; set; }

		public CatSlot m_Catslot{ get; set; }
	}
	
	public class AutoSortunitClassCompare : IComparer
    {
		public int Compare(object x, object y)
        {
			return Compare((AutoSortunitClass)x, (AutoSortunitClass)y);
		}
		
		public int Compare(AutoSortunitClass x, AutoSortunitClass y)
        {
			// This is the int version of the descending two-key order: the larger m_value comes
			// first, then the larger m_value2.
			int i = y.m_value.CompareTo(x.m_value);
			
			if (i == 0)
            {
				i = y.m_value2.CompareTo(x.m_value2);
			}

			return i;
		}
	}
	
	public class AutoSortunitClassCompare2 : IComparer
    {
		public int Compare(object x, object y)
        {
			return Compare((AutoSortunitClass)x, (AutoSortunitClass)y);
		}
		
		public int Compare(AutoSortunitClass x, AutoSortunitClass y)
        {
			// Unlike AutoSortunitClassCompare, this comparer sorts ascending on both keys, so
			// (3,9) comes before (5,0), which comes before (5,1).
			int i = x.m_value.CompareTo(y.m_value);
			
			if (i == 0)
            {
				i = x.m_value2.CompareTo(y.m_value2);
			}

			return i;
		}
	}
}
