using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 산업물 관련 스크립트 <DESIGN_INDUSTRY>
/// </summary>
public class GetIndustryController
{
	public GetIndustryController ()
	{

	}

	/// <summary>
	/// value 계산
	/// industryList 참조, value 연산을 수행함
	/// </summary>
	public static int CalcIndustryValue(List<GetIndustryPramOutPutData> industryList, int value, DesignIndustry.FunctionType functionType, int condition = 0)
	{
		// Returned unchanged when the list is null or empty, or when no entry adds a nonzero sum
		// to a scaled format.
		int calcValue = value;

		if( industryList == null )
		{
			return calcValue;
		}

		if( 0 == industryList.Count )
		{
			return calcValue;
		}

		bool isTarget = false;
		int  formatType = -1;
		decimal functionValue = 0.0M;
		DesignIndustry design = null;

		for(int i = 0; i < industryList.Count; i++ )
		{
			GetIndustryPramOutPutData data = industryList[i];

			design = TableManager.Instance.getIndustry( data._industryIdx );

			if( null == design )
			{
				continue;
			}

			// 사용 중인 건물만 적용된다.
			if( 0 == data._isEnable )
			{
				continue;
			}

			// 같은 타입만 처리
			if(design._functionType != functionType)
			{
				continue;
			}

			// The format comes from the first enabled design of the requested type, even if its
			// condition then fails; later entries cannot change it.
			if( -1 == formatType )
			{
				formatType = design._formatType;
			}

			// A condition of zero accepts every entry; otherwise the design's condition list must
			// contain it.
			if( 0 != condition )
			{
				for( int idx = 0; idx < design._functionCondition.Count; idx++ )
				{
					int functionCondition = design._functionCondition[idx];

					if( functionCondition == condition )
					{
						isTarget = true;
						break;
					}
				}
			}
			else
			{
				isTarget = true;
			}

			if( !isTarget )
			{
				continue;
			}

			// 산업물 추가 연산
			functionValue += design.GetIndustryFunctionValue(data._level, false);
			// Reset so the next entry is checked on its own.
			isTarget = false;
		}

		// Format 0 adds the summed values directly, e.g. a value of 100 and a sum of 5 give 105.
		if( 0 == formatType )
		{
			calcValue = value + (int)functionValue;
		}
		else
		{
			if( functionValue != 0.0M && value != 0 )
			{
				// Format 1 scales up and any other format scales down, e.g. 200 with a sum of 0.1
				// gives 220 or 180.
				if( 1 == formatType )
				{
					calcValue = value + (int)Math.Round(value * functionValue);
				}
				else
				{
					calcValue = value - (int)Math.Round(value * functionValue);
				}

				// A scaled result of exactly zero is raised to one.
				if( 0 == calcValue )
				{
					calcValue = 1;
				}
			}
			else
			{
				calcValue = value;
			}
		}

		return calcValue;
	}


}
