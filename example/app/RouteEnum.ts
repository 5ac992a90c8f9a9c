export enum RouteEnum {
  HOME = '/',
}
