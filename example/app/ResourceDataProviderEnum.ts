export enum ResourceDataProviderEnum {
  NONE = '',
}
